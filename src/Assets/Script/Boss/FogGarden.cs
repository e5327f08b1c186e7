/*
 * Alternates a burst phase of 1.7 seconds, in which the gun fires at the player every frame, with
 * a pause of generalGap seconds.
 */
using UnityEngine;
using System.Collections;

public class FogGarden : MonoBehaviour {
	public float amplitude = 1f;
	public float basicRadius = 4f;
	public GunSystem gun;
	public Difficulty[] difficultyList;
	private bool shoot;
	private float gap;

	[System.Serializable]
	public class Difficulty
	{
		public float generalGap;
		public float bulletLastTime;
	}

	void OnEnable()
	{
		int i = GameManager.GetDifficultyForUse();
		// Writes lastTime onto the EnemyBullet of gun.bullet, so every bullet fired from that
		// object uses the difficulty's value.
		gun.bullet.GetComponent<EnemyBullet> ().lastTime = difficultyList [i].bulletLastTime;
		gap = difficultyList [i].generalGap;
		StartCoroutine (Enable ());
	}

	void Update()
	{
		if (shoot)
		{
			gun.Shoot (Player.current.gameObject);
		}
	}

	IEnumerator Enable()
	{
		while (enabled)
		{
			shoot = true;
			yield return new WaitForSeconds (1.7f);
			shoot = false;
			yield return new WaitForSeconds (gap);
		}
	}
}
