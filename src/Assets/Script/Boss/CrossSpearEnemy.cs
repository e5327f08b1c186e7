/*
 * Turns the gun to face the player every frame and eases the boss toward bossRunner; with no
 * player it does neither.
 */
using UnityEngine;
using Stg;

public class CrossSpearEnemy : MonoBehaviour {
	public Transform gun;
	public Transform bossRunner;
	// Update is called once per frame
	void Update () {
		if (!Player.current)
		{
			return;
		}
		gun.localEulerAngles = new Vector3 (0, 0, General.VectorToDegree (Player.current.transform.position - gun.position));
		if (BossBattleController.boss)
		{
			// A factor of 3 * deltaTime closes about 5% of the remaining gap per frame at 60 fps.
			BossBattleController.boss.transform.position = Vector3.Lerp(BossBattleController.boss.transform.position, bossRunner.position, 3 * Time.deltaTime);
		}
	}
}
