/*
 * Each frame eases the active boss toward the world origin, covering a Time.deltaTime fraction of
 * the gap (about 1/60 at 60 fps), so it slows as it nears.
 */
using UnityEngine;

public class BlackCross : MonoBehaviour {
	void Update () 
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = Vector3.Lerp(BossBattleController.boss.transform.position, Vector3.zero, Time.deltaTime);
		}
	}
}
