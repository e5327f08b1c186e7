/*
 * Copies the difficulty's gun settings onto every listed gun once in Start, then calls Shoot on
 * each non-null gun every frame. Unlike AimShooter, it neither turns toward nor targets the
 * player.
 */
using UnityEngine;

public class Shooter : Enemy {

    public GunSystem[] gunList;

    [System.Serializable]
    public class GunData
    {
        public GameObject bullet;
        public float shootingArc;
        public int onceShotCount = 1;
        public float speed = 2f;
        public float cd = 3f;

        public void GunRegister(GunSystem gun)
        {
            // A null bullet keeps the gun's current prefab.
            if(bullet)
                gun.bullet = bullet;
            gun.shootingArc = shootingArc;
            gun.onceShotCount = onceShotCount;
            gun.speed = speed;
            gun.cd = cd;
        }
    }
    public GunData[] difficultyArray;

    // Use this for initialization
    void Start () {
        foreach (GunSystem i in gunList)
        {
            // Settings are applied only here, so later difficulty changes are not picked up.
            // currentDifficulty - 1 treats difficulty as 1-based.
            if (i && difficultyArray.Length > 0)
                difficultyArray[GameManager.currentDifficulty - 1].GunRegister(i);
        }
    }
	
	// Update is called once per frame
	void Update () {
		foreach(GunSystem i in gunList)
        {
            if (i)
                i.Shoot();
        }
	}
}
