/*
 * Drives a boss attack through public methods: MoveBoss makes the boss smoothly follow the
 * creator, CreateSun spawns a sun at the creator under this object, and ActivateCircle places and
 * shows the circle.
 */
using UnityEngine;
using Stg;

public class AThousandSuns : MonoBehaviour
{
	public GameObject creator;
	public GameObject sun;
	public GameObject circle;
	private Follow f;

	void Update()
	{
		Vector3 r = circle.transform.localEulerAngles;
		// Keeps x and y rotation and sets z from the vector pointing from the player to the
		// circle, so the circle turns to track the player.
		circle.transform.localEulerAngles = new Vector3 (r.x, r.y, General.VectorToDegree (circle.transform.position - Player.current.transform.position));
	}

	public void MoveBoss()
	{
		GameObject boss = BossBattleController.boss;
		// Reuses a Follow already on the boss, and adds one only when none exists.
		f = boss.GetComponent<Follow> ();
		if (f == null)
		{
			f = boss.AddComponent<Follow> ();
		}
		f.isSmoothMove = true;
		f.Target = creator;
	}

	public void CreateSun()
	{
		GameObject g = Instantiate (sun, creator.transform.position, Quaternion.identity);
		g.transform.parent = transform;
	}

	public void ActivateCircle()
	{
		circle.transform.position = creator.transform.position;
		circle.SetActive (true);
	}

	void OnDisable()
	{
		if (f != null)
		{
			Destroy (f);
		}
	}
}
