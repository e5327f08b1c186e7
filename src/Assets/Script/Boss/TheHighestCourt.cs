/*
 * Pins the boss to bossRunner every frame and, while SetAiming(true) is in effect, turns the spear
 * gun toward the player each frame. The aimer is parented to the gun at its origin so it turns
 * with it.
 */
using UnityEngine;
using Stg;

public class TheHighestCourt : MonoBehaviour {
	public Transform aimer;
	public GunSystem spearGun;
	public Transform bossRunner;
	private bool isAiming;

	void Start () 
	{
		aimer.parent = spearGun.transform;
		aimer.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = bossRunner.position;
		}
		if (isAiming)
		{
			AimAtPlayer ();
		}
	}

	public void AimAtPlayer()
	{
		// Needs Player.current to be set while aiming.
		spearGun.transform.localEulerAngles = new Vector3 (0, 0, General.VectorToDegree (Player.current.transform.position - spearGun.transform.position));
	}

	public void SetAiming(bool b)
	{
		isAiming = b;
	}
}
