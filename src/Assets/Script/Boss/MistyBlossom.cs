/*
 * At Start, gives every gun in gunList the same cooldown, picked from difficultyCd by difficulty
 * (level 1 reads index 0).
 */
using UnityEngine;

public class MistyBlossom : MonoBehaviour {
	public GunSystem[] gunList;
	public float[] difficultyCd;

	void Start()
	{
		foreach (GunSystem gun in gunList)
		{
			gun.cd = difficultyCd [GameManager.currentDifficulty - 1];
		}
	}
}
