/*
 * Moves the spear gun to the boss at Start and carries a hint marker on the gun. From then on it
 * keeps the boss glued to the gun, while AimAtPlayer and GunShoot turn and fire it on request.
 */
using UnityEngine;
using Stg;

public class MorningLightSpear1 : MonoBehaviour {
	public Transform hintTransform;
	public GunSystem spearGun;

	void Start () 
	{
		// Needs BossBattleController.boss to be set when Start runs.
		spearGun.transform.position = BossBattleController.boss.transform.position;
		hintTransform.position = spearGun.transform.position;
		// Parenting after positioning keeps the hint at the gun's origin while it moves and turns
		// with the gun; AimAtPlayer measures from this point.
		hintTransform.parent = spearGun.transform;
	}
	
	void Update () 
	{
		BossBattleController.boss.transform.position = spearGun.transform.position;
	}

	public void AimAtPlayer()
	{
		spearGun.transform.localEulerAngles = new Vector3 (0, 0, General.VectorToDegree (Player.current.transform.position - hintTransform.position));
	}

	public void GunShoot()
	{
		spearGun.Shoot ();
	}
}
