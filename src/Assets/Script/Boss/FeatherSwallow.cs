/*
 * Pins the boss to bossRunner each frame. ShootWish fires a shot that rides on a freshly spawned
 * follower aimed at the player's position.
 */
using UnityEngine;

public class FeatherSwallow : MonoBehaviour
{
	public GunSystem gun;
	public GameObject follower;
	public Transform bossRunner;

	void Start () 
	{
	}
	
	void Update () 
	{
		if (BossBattleController.boss)
		{
			BossBattleController.boss.transform.position = bossRunner.position;
		}
	}

	public void ShootWish()
	{
		if (Player.current == null)
		{
			return;
		}
		GameObject f = Instantiate (follower, gun.transform.position, Quaternion.identity);
		// Only the first returned shot is used; it is reparented 2 units above the follower so it
		// moves with it.
		GameObject[] s = gun.Shoot ();
		s [0].transform.parent = f.transform;
		s [0].transform.localPosition = new Vector3 (0, 2, 0);
		// Copies the player's position at this moment, so later player movement doesn't change the
		// target.
		f.GetComponent<Follow> ().targetPos = Player.current.transform.position;
	}
}
