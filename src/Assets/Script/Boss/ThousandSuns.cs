/*
 * Drives a projectile that waits chargeTime, then flies at flySpeed toward the player's position
 * or along a fixed direction. On leaving the map border it fires a difficulty-sized split volley
 * backward and destroys itself. Explosion is held off for autoDestroyDelay seconds after Start.
 */
using UnityEngine;
using System.Collections;
using Stg;

public class ThousandSuns: MonoBehaviour
{
	public GunSystem splitGun;
	public int[] difficultySplitCount;
	public Vector2 direction;
	public bool track = true;
	private bool autoDestroy;
	/// <summary>
	/// Static, so shared by every instance.
	/// </summary>
	private static float autoDestroyDelay = 1f;
	private Vector2 velocityStore;
	public float chargeTime = 3f;
	public float flySpeed = 10;

	void Start()
	{
		StartCoroutine (Activate());
		StartCoroutine (DesCd ());
	}

	void Update()
	{
		// During the first autoDestroyDelay seconds, the projectile can be outside the border
		// without exploding.
		if (!BorderManager.current.mapBorder.IsInBorder (gameObject) && autoDestroy)
		{
			Explode ();
		}
	}

	IEnumerator DesCd()
	{
		autoDestroy = false;
		yield return new WaitForSeconds (autoDestroyDelay);
		autoDestroy = true;
	}

	IEnumerator Activate()
	{
		yield return new WaitForSeconds (chargeTime);
		Vector2 tv;
		if (track)
		{
			// The aim is fixed at launch; the projectile doesn't steer afterward.
			tv = (Player.current.transform.position - transform.position).normalized * flySpeed;
		}
		else
		{
			tv = direction.normalized * flySpeed;
		}
		GetComponent<Rigidbody2D> ().velocity = tv;
	}

	void Explode()
	{
		velocityStore = -GetComponent<Rigidbody2D> ().velocity.normalized;
		splitGun.shootingAngle = General.VectorToDegree (velocityStore);
		splitGun.onceShotCount = difficultySplitCount [GameManager.currentDifficulty - 1];
		splitGun.Shoot ();
		Destroy (gameObject);
	}
}
