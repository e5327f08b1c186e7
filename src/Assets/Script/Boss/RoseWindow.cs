/*
 * Each frame, moves the current boss, if any, to the gun's position.
 */
using UnityEngine;

public class RoseWindow : MonoBehaviour {
	public Transform gun;

	void Update()
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = gun.position;
		}
	}
}
