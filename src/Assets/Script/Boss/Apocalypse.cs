/*
 * Each frame snaps the active boss to bossRunner's position.
 */
using UnityEngine;

public class Apocalypse :MonoBehaviour
{
	public Transform bossRunner;

	void Update()
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = bossRunner.position;
		}
	}
}
