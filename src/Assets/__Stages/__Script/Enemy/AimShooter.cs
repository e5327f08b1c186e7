/*
 * Each frame, turns the enemy horizontally toward the current player. It then copies the
 * difficulty's gun settings onto every listed gun and fires each gun, either straight or aimed at
 * the player. It does nothing while no player exists.
 */
using UnityEngine;

public class AimShooter : Enemy {

    public GunSystem[] gunList;
    public bool justAimHorizontal;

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
            // A null bullet keeps the gun's current prefab, while the other four values are always
            // overwritten.
            if(bullet)
                gun.bullet = bullet;
            gun.shootingArc = shootingArc;
            gun.onceShotCount = onceShotCount;
            gun.speed = speed;
            gun.cd = cd;
        }
    }
    public GunData[] difficultyArray;

    // Update is called once per frame
    void Update () {
        if (!Player.current)
            return;
        Stg.General.LookAtTargetHorizontal(gameObject, Player.current.gameObject);
        if(difficultyArray.Length > 0)
        {
            // Unlike Shooter, the settings are copied again every frame. currentDifficulty is
            // treated as 1-based, so difficulty 1 reads element 0.
            for (int i = 0; i < gunList.Length; i++)
            {
                if (gunList[i])
                    difficultyArray[GameManager.currentDifficulty - 1].GunRegister(gunList[i]);
            }
        }
        foreach (GunSystem i in gunList)
        {
            if (i)
            {
                if (justAimHorizontal)
                    i.Shoot();
                else
                    i.Shoot(Player.current.gameObject);
            }
        }
	}
}
