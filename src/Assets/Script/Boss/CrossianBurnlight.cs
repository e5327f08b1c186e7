using UnityEngine;

public class CrossianBurnlight : MonoBehaviour {
	public Transform bossRunner;
	void Update()
	{
		BossBattleController.boss.transform.position = bossRunner.position;
	}
}
