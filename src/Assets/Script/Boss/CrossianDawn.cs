/*
 * On each enable, sets the first gun's cooldown from a per-difficulty table, where difficulty 1
 * reads index 0.
 */
using UnityEngine;

public class CrossianDawn : MonoBehaviour {
	public GunSystem[] gunGroup;
	public float[] shootCdDifficultyForMainGun;

	void OnEnable()
	{
		gunGroup [0].cd = shootCdDifficultyForMainGun [GameManager.currentDifficulty - 1];
	}
}
