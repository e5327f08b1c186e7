/*
 * Moves a body that, after startDelay, flies off in a random direction. Whenever it leaves the map
 * border, Turn fires a split volley backward, clamps it back inside, and gives it a mirrored
 * heading with random jitter. isTurning blocks another turn until innerTurnCd has passed.
 */
using UnityEngine;
using System.Collections;
using Stg;

public class SunlightBurner : MonoBehaviour {
	public GameObject bumpEffect;
	public float startDelay = 3f;
	public float startSpeed = 10f;
	public float turningAngleRandomRange = 10f;
	public float innerTurnCd = 1f;
	public int[] difficultySplitCount;
	private bool isTurning;
	private Vector2 velocityStore;
	public GunSystem splitGun;

	void Start()
	{
		StartCoroutine (Activate ());
	}

	void Update()
	{
		if (!BorderManager.current.mapBorder.IsInBorder (gameObject) && !isTurning)
		{
			StartCoroutine (Turn ());
		}
	}

	IEnumerator Activate()
	{
		yield return new WaitForSeconds (startDelay);
		// The int overload of Random.Range picks a whole degree from 0 to 359.
		GetComponent<Rigidbody2D> ().velocity = General.DegreeToVector (Random.Range (0, 360)) * startSpeed;
	}

	IEnumerator Turn()
	{
		// The volley aims opposite the current velocity, back the way the body came.
		velocityStore = -GetComponent<Rigidbody2D> ().velocity.normalized;
		splitGun.shootingAngle = General.VectorToDegree (velocityStore);
		splitGun.onceShotCount = difficultySplitCount [GameManager.currentDifficulty - 1];
		splitGun.Shoot ();
		BorderManager.current.mapBorder.ClampInBorder (gameObject);
		GameObject g = Instantiate (bumpEffect, transform.position, Quaternion.identity);
		g.SetActive (true);
		// Set in the same frame Update started this coroutine, so the next Update can't start a
		// second one.
		isTurning = true;
		Vector2 tv = GetComponent<Rigidbody2D> ().velocity;
		float ta = General.VectorToDegree (tv);
		// When the position lies past a border line, the angle is mirrored: top and bottom reduce
		// to -ta modulo 360, left and right to 180 - ta. For example, ta = 30 past the top gives
		// -390, that is -30. If two cases chain, top then right gives 540 + ta, a reversal.
		if (transform.position.y > BorderManager.current.mapBorder.up)
		{
			ta = ( - 180 - (ta + 180));
		}
		if (transform.position.y < BorderManager.current.mapBorder.down)
		{
			ta = (180 - (ta + 180));
		}
		if (transform.position.x < BorderManager.current.mapBorder.left)
		{
			ta = (0 - (ta + 180));
		}
		if (transform.position.x > BorderManager.current.mapBorder.right)
		{
			ta = (360 - (ta + 180));
		}
		ta += Random.Range (-turningAngleRandomRange, turningAngleRandomRange);
		// Keeps the pre-turn speed; only the direction changes.
		Vector2 tv2 = General.DegreeToVector (ta)*tv.magnitude;
		GetComponent<Rigidbody2D> ().velocity = tv2;
		yield return new WaitForSeconds (innerTurnCd);
		isTurning = false;
	}
}
