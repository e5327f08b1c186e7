/*
 * Repeats a charged spear attack while enabled. It shows a charge effect, fires the
 * difficulty-chosen bullet and every auxiliary gun at the player, then shows a pause effect. It
 * may then swap which child bullets of the spear are active before a cooldown. Player.current must
 * exist whenever a shot fires.
 */
using UnityEngine;
using System.Collections;

public class MorningLightSpear : MonoBehaviour {
	public GameObject chargeEffect;
	public float chargeTime;
	public GunSystem gun;
	public GameObject[] difficultyBulletGroup;
	public GunSystem[] auxGunGroup;
	public float pauseBulletDelay;
	public GameObject pauseBulletEffect;
	public float splitDelay;
	public float generalCd;
	private GameObject bulletStore;

	void OnEnable()
	{
		// The bullet prefab is chosen before the loop starts, so a difficulty change takes effect
		// on the next enable.
		gun.bullet = difficultyBulletGroup [GameManager.currentDifficulty - 1];
		StartCoroutine (Activate ());
	}

	IEnumerator Activate()
	{
		while (isActiveAndEnabled)
		{
			chargeEffect.SetActive (true);
			yield return new WaitForSeconds (chargeTime);
			// Keeps the first spawned object for the later split.
			bulletStore = gun.Shoot (Player.current.gameObject)[0];
			foreach (GunSystem auxGun in auxGunGroup)
			{
				auxGun.Shoot (Player.current.gameObject);
			}
			yield return new WaitForSeconds (pauseBulletDelay);
			pauseBulletEffect.SetActive (true);
			yield return new WaitForSeconds (splitDelay);
			// The float Random.Range gives a value in [0, 1], so the split happens about half the
			// time.
			float r = Random.Range (0f, 1f);
			if (r >= 0.5f)
			{
				// The true argument includes inactive children, so the hidden bullets at indices 1
				// and 3 can be found; the shot needs at least four EnemyBullet components below
				// it.
				bulletStore.GetComponentsInChildren<EnemyBullet>(true)[0].gameObject.SetActive (false);
				bulletStore.GetComponentsInChildren<EnemyBullet>(true)[1].gameObject.SetActive (true);
				bulletStore.GetComponentsInChildren<EnemyBullet>(true)[3].gameObject.SetActive (true);
			}
			yield return new WaitForSeconds (generalCd);
		}
	}
}
