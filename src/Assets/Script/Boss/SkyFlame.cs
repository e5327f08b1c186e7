/*
 * While enabled, repeatedly lays out a grid of bullets column by column inside a recLength by
 * recHeight box centred on the origin. A few randomly picked cells spawn bombers instead. After
 * bulletEmitTime, every surviving bullet is launched in a random direction. bomberNumbers and
 * bulletList are refilled each cycle and cleared at its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkyFlame : MonoBehaviour
{
	public GameObject coverEffect;
	public GameObject bullet;
	public GameObject bulletBomber;
	public GameObject effectX;
	public int bomberCountOnce = 5;
	public int bulletXCount = 10;
	public int bulletYCount = 5;
	public float bulletSpeed = 0.5f;
	public float bulletEmitTime = 3;
	public float recLength = 5, recHeight = 3;
	public float xGap = 0.1f;
	private bool emiting;
	private List<GameObject> bulletList;
	private List<int> bomberNumbers;
	public Transform bossRunner;
	private Vector3 tv;

	void OnEnable()
	{
		bulletList = new List<GameObject> ();
		bomberNumbers = new List<int> ();
		StartCoroutine (Activate ());
	}

	void Update()
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = bossRunner.position;
		}
	}

	void MakeBomberNumbers()
	{
		for (int i = 0; i < bomberCountOnce; i++)
		{
			// Cell indices run from 0 to (X+1)(Y+1)-1; with defaults that is 11 * 6 = 66 cells,
			// range [0, 66). Duplicates are possible, giving fewer distinct bombers.
			bomberNumbers.Add (Random.Range (0, (bulletXCount + 1)*(bulletYCount+1)));
		}
	}

	bool IsChoosen(int q)
	{
		for (int i = 0; i < bomberCountOnce; i++)
		{
			if (bomberNumbers [i] == q)
			{
				return true;
			}
		}
		return false;
	}

	IEnumerator Activate()
	{
		while (isActiveAndEnabled)
		{
			coverEffect.SetActive (true);
			float w = 0, h = 0;
			MakeBomberNumbers ();
			for (int i = 0; i <= bulletXCount; i++)
			{
				w = i * recLength / bulletXCount;
				for (int j = 0; j <= bulletYCount; j++)
				{
					h = j * recHeight / bulletYCount;
					// x runs from -recLength/2 to +recLength/2, and y runs from +recHeight/2
					// downward. With defaults, x steps 0.5 from -2.5 and y steps 0.6 from 1.5.
					// bulletXCount and bulletYCount divide here, so they must be non-zero.
					tv = new Vector3 (-recLength / 2f + w, recHeight / 2f - h, 0);
					GameObject g;
					// bulletList.Count serves as the cell index, filled column first: cell = i *
					// (bulletYCount + 1) + j.
					if (!IsChoosen (bulletList.Count))
					{
						g = Instantiate (bullet, tv, Quaternion.identity);
					}
					else
					{
						g = Instantiate (bulletBomber, tv, Quaternion.identity);
					}
					g.SetActive (true);
					bulletList.Add (g);
					// Setting the parent keeps each bullet at its world position.
					g.transform.parent = transform;
				}
				GameObject g2 = Instantiate (effectX, transform.position, Quaternion.identity);
				g2.SetActive (true);
				yield return new WaitForSeconds (xGap);
			}
			bomberNumbers.Clear ();
			yield return new WaitForSeconds (bulletEmitTime);
			foreach (GameObject g in bulletList)
			{
				// Bullets destroyed during the wait show up as null and are skipped.
				if (g == null)
				{
					continue;
				}
				// The direction comes from a random point in a box twice the grid's size;
				// normalizing keeps the speed at bulletSpeed.
				tv = new Vector3 (Random.Range (-recLength, recLength), Random.Range (-recHeight, recHeight), 0);
				g.GetComponent<Rigidbody2D> ().velocity = tv.normalized * bulletSpeed;
			}
			bulletList.Clear ();
		}
	}
}
