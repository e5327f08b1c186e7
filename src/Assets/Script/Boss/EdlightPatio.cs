/*
 * Runs a repeating boss pattern: each round spawns line guns and bullet guns evenly around this
 * object, then releases all the lines at once. Settings are read from difficultyList when enabled,
 * and the coroutine runs while the component stays enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Stg;

public class EdlightPatio : MonoBehaviour
{
	public GunSystem lineGun;
	public GunSystem bulletGun;
	public DifficultyList[] difficultyList;
	private float gap;
	private int count;
	private float delay;
	private float radius, radiusB;
	private int bCount;
	private float bSpeed;
	private float bArc;
	public List<DelayLine> lineGroup;

	[System.Serializable]
	public class DifficultyList
	{
		public float generalGap;
		public int gunCount;
		public float generateDelay;
		public float playerZoneRadius;
		public float playerZoneRadiusB;
		public int bulletCountPerGun;
		public float bulletSpeed;
		public float bulletArc;
	}

	void OnEnable()
	{
		// Difficulty is one-based, so difficulty 1 reads index 0.
		int d = GameManager.currentDifficulty - 1;
		gap = difficultyList[d].generalGap;
		count = difficultyList[d].gunCount;
		delay = difficultyList[d].generateDelay;
		radius = difficultyList[d].playerZoneRadius;
		radiusB = difficultyList[d].playerZoneRadiusB;
		bCount = difficultyList[d].bulletCountPerGun;
		bSpeed = difficultyList[d].bulletSpeed;
		bArc = difficultyList[d].bulletArc;
		StartCoroutine (Enable ());
	}

	void OnDisable()
	{
		// Destroys lines from an unfinished round; the null check skips lines already destroyed.
		for (int i = 0; i < lineGroup.Count; i++)
		{
			if (lineGroup [i])
			{
				Destroy (lineGroup [i].gameObject);
			}
		}
	}

	IEnumerator Enable()
	{
		while (enabled)
		{
			float a = 0;
			for (int i = 0; i < count; i++)
			{
				// The line gun sits at radius and the bullet gun at radiusB, both along the same
				// angle a.
				Vector2 tv = transform.position + (Vector3)General.DegreeToVector (a) * radius;
				GunSystem g = Instantiate (lineGun, tv, Quaternion.identity);
				g.gameObject.SetActive (true);
				// Only the first shot object is kept, as a DelayLine to be released later.
				DelayLine td = g.Shoot (Player.current.gameObject) [0].GetComponent<DelayLine> ();
				lineGroup.Add (td);
				Vector2 tvB = transform.position + (Vector3)General.DegreeToVector (a) * radiusB;
				GunSystem g1 = Instantiate (bulletGun, tvB, Quaternion.identity);
				g1.onceShotCount = bCount;
				g1.speed = bSpeed;
				g1.shootingArc = bArc;
				g1.gameObject.SetActive (true);
				g1.Shoot ();
				// Spaces the guns evenly; for example, count 4 gives angles 0, 90, 180 and 270.
				a += 360f / count;
				yield return new WaitForSeconds (gap);
			}
			// After the last gun, waits delay seconds, then releases every line and empties the
			// list for the next round.
			yield return new WaitForSeconds (delay);
			for (int i = 0; i < lineGroup.Count; i++)
			{
				lineGroup [i].Release ();
			}
			lineGroup.Clear ();
		}
	}
}
