/*
 * Each frame, pins the current boss, if one exists, to bossRunner's position.
 */
using UnityEngine;

public class CrossianBurnlight : MonoBehaviour {
	public Transform bossRunner;
	void Update()
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = bossRunner.position;
		}
	}
}
