/*
 * Runs one looping attack per sword body after trimming the list by difficulty. Each sword
 * animates, pauses, fires its matching gun, then resumes. Index i ties swordBodyGroup[i],
 * movementCdGroup[i] and gunGroup[i] together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GratingSword : MonoBehaviour {
	public List<AutoAnimationSimple> swordBodyGroup;
	public GunSystem[] gunGroup;
	public float[] movementCdGroup;
	public float[] shootDelayGroupDifficulty;
	public int[] gunRemoveDifficulty;

	void OnEnable()
	{
		// Drops the last N swords, where N comes from the difficulty table; for example, 4 swords
		// with N = 1 leave 3. The list itself is edited.
		for (int i = 0; i < gunRemoveDifficulty [GameManager.currentDifficulty - 1]; i++)
		{
			swordBodyGroup.RemoveAt (swordBodyGroup.Count - 1);
		}
		for (int i = 0; i < swordBodyGroup.Count; i++)
		{
			StartCoroutine (Activate (i));
		}
	}

	IEnumerator Activate(int i)
	{
		swordBodyGroup [i].gameObject.SetActive (true);
		// Each sword's loop ends once the component is disabled.
		while (isActiveAndEnabled)
		{
			yield return new WaitForSeconds (movementCdGroup [i]);
			swordBodyGroup [i].Pause (true);
			yield return new WaitForSeconds (shootDelayGroupDifficulty [GameManager.currentDifficulty - 1]);
			gunGroup [i].Shoot ();
			yield return new WaitForSeconds (0.1f);
			swordBodyGroup [i].Pause (false);
		}
	}
}
