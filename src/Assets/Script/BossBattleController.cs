/*
 * Runs a boss fight as a sequence of timed circuits. CreateBoss spawns the boss, and Begin starts
 * circuit 0. Each circuit ends when its lastTime runs out or the boss dies; then the next circuit
 * is set up or, after the last, the end sequence plays. Each circuit resets the boss's hp, shows
 * its name and intro, grants both sides invincibility for the intro effect, then spawns the
 * circuit's body. Other boss scripts read the static boss field to move the boss.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class BossBattleController : MonoBehaviour {
	[Header("Content")]
	public CharacterInfo bossInfo;
	public static GameObject boss;
	public Vector2 bossBornPosition;
	public CircuitInfo[] circuits;
	private float circuitClock;
	public float circuitAppearEffectLastTime = 3f;
	private GameObject currentCircuitBody;
	public AudioSource bgm;
	[Header("UI")]
	public GameObject circuitAppearEffect;
	public Text circuitNameText;
	public Text circuitIntroText;
	public Image circle;
	public Image bossHpBar;
	public UnityEvent regisiterCircuitEvents;
	[Header("End")]
	public float endDelay = 8f;
	public GameObject endEffectFollowBoss;
	public UnityEvent endEvents;
	private int currentCircuit;
	private bool isStarted;

	public void CreateBoss()
	{
		if (bossInfo.body != null)
		{
			boss = Instantiate(bossInfo.body, bossBornPosition, Quaternion.identity);
			// Boss death and timer expiry both feed UpdateCircuit, so killing the boss skips the
			// rest of the circuit's time.
			boss.GetComponent<Enemy>().EnemyDie.AddListener(UpdateCircuit);
			boss.GetComponent<Enemy>().EnemyHurt.AddListener(UpdateBossHpBar);
			// Passes a very large invincibility value up front; RegisterCircuitAux later passes
			// circuitAppearEffectLastTime for each circuit.
			boss.GetComponent<Enemy>().SetInvicible(100000000);
			PlayerPrefs.SetInt(bossInfo.unlocker, 0);
			PlayerPrefs.Save();
		}
	}

	public void Begin()
	{
		currentCircuit = 0;
		circuits = bossInfo.circuitGroup;
		circle.sprite = bossInfo.circle;
		bossHpBar.gameObject.SetActive(true);
		// The coroutine runs to its first yield immediately, setting circuitClock before isStarted
		// turns on, so the next Update doesn't advance at once.
		StartCoroutine(RegisterCircuitAux());
		isStarted = true;
	}

	public void PlayBossMusic()
	{
		bgm.clip = bossInfo.themeMusic;
		bgm.Play();
	}

	void Update () 
	{
		// Counts down and floors at 0.
		circuitClock = (circuitClock > 0) ? circuitClock - Time.deltaTime : 0;
		if(circuitClock <= 0 && isStarted)
		{
			UpdateCircuit();
		}
	}

	/// <summary>
	/// Invoke this method when boss enemy dies.
	/// </summary>
	private void UpdateCircuit()
	{
		currentCircuit ++;
		// Fires on every advance, including the one that ends the fight.
		regisiterCircuitEvents.Invoke ();
		// Reaching exactly the circuit count ends the fight; any later call only fires the events
		// above.
		if (currentCircuit == circuits.Length)
		{
			isStarted = false;
			StartCoroutine(EndBossBattle());
		}
		else if (currentCircuit < circuits.Length)
		{
			StartCoroutine (RegisterCircuitAux ());
		}
	}

	IEnumerator RegisterCircuitAux()
	{
		if (currentCircuitBody != null)
		{
			currentCircuitBody.SetActive (false);
		}
		circuitNameText.text = circuits [currentCircuit].circuitName;
		circuitIntroText.text = circuits [currentCircuit].introduction;
		circuitAppearEffect.SetActive(false);
		// Turning the effect off then on re-runs its enable even when it was already active.
		circuitAppearEffect.SetActive (true);
		circuitClock = circuits [currentCircuit].lastTime;
		// Expects a PlayerOuterController on this same GameObject.
		GetComponent<PlayerOuterController>().SetPlayerInvicible(circuitAppearEffectLastTime);
		boss.GetComponent<Enemy>().SetInvicible(circuitAppearEffectLastTime);
		// Each circuit starts the boss at full hp.
		boss.GetComponent<Enemy> ().hp = boss.GetComponent<Enemy> ().hpMax;
		UpdateBossHpBar ();
		yield return new WaitForSeconds (circuitAppearEffectLastTime);
		// The body appears only after the intro delay; the previous body was hidden, not
		// destroyed.
		currentCircuitBody = Instantiate(circuits [currentCircuit].body);
		Debug.Log ("Create : " + circuits [currentCircuit].circuitName);
	}

	IEnumerator EndBossBattle()
	{
		if (currentCircuitBody != null)
		{
			currentCircuitBody.SetActive (false);
		}
		if (boss && endEffectFollowBoss)
		{
			// Parenting the effect to the boss makes it follow the boss.
			Instantiate (endEffectFollowBoss, boss.transform.position, Quaternion.identity, boss.transform);
		}
		if (boss)
		{
			boss.GetComponent<Enemy> ().SetInvicible (1000000);
		}
		yield return new WaitForSeconds (endDelay);
		if (endEvents != null)
		{
			endEvents.Invoke ();
		}
	}

	public void UpdateBossHpBar()
	{
		Enemy b = boss.GetComponent<Enemy> ();
		// The horizontal scale is the hp fraction, full width at hpMax.
		bossHpBar.transform.localScale = new Vector2 (b.hp / b.hpMax, 1);
	}
}
