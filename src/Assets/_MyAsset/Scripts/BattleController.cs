/*
 * Runs one battle scene. On enable it resets the shared score and combo counters, spawns the
 * selected or default character, and subscribes the HUD refresh methods to the player's static
 * events. It also shows the mode indicators for the active global settings. Enemies and enemy
 * bullets call AddScore and the combo methods as they die. AddScore converts the running score
 * into bombs, chances and the Wrath Of Angel timeline whenever it crosses a threshold. On disable
 * it adds the battle score to a saved total and removes every listener it added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattleController : MonoBehaviour {

    [Header("Character Control")]
    public Vector2 characterCreatePosition;
    public CharacterInfo defaultCharacterInfo;
    public bool invicibleMode;
    public bool doNotCreateCurrentSelectedCharacter;

    [Header("Life And Chance")]
    public GameObject hpBar;
    public Text chanceText;
    public GameObject noChanceUi;

    /// <summary>
    /// Each threshold counts in whole multiples of the running score. Crossing a multiple of
    /// chanceBonusScore grants a chance, and crossing a multiple of scorePerBomb grants a bomb. The
    /// score multiplier rises by a factor of comboBonusRate for each full comboPerBonus of combo.
    /// </summary>
    public int chanceBonusScore = 30000;
    public int comboPerBonus = 20;
    public float comboBonusRate = 1.1f;
    public int scorePerBomb = 50000;
    [Header("Score And Combo")]
    public Text scoreText;
    public Text comboCountText;
    public Text specialText;
    /// <summary>
    /// These counters are static, so every reader shares them. OnEnable zeroes them at the start of
    /// each battle.
    /// </summary>
    private static int score;
    private static int combo;
    private static int maxCombo;
    public TimeLine wrathOfAngelTimeLine;
    [Header("WOATrgiger")]
    public bool triggerWOAByScore = true;
    public int triggerScore = 10000;

    [Header("ScoreBoard")]
    public GameObject scoreBoardCanvas;
    public Text boardScoreText;
    public Text cleatTimeText;
    public Text maxComboText;
    public Text hurtTimeText;
    public Text leftChanceText;
    public Text modeText;
    private float timerClock;
    private bool startTimer;
    private int playerHurtTime;
    /// <summary>
    /// A combo survives only if another kill or bullet destruction arrives within this many
    /// seconds.
    /// </summary>
    private static float comboCd = 3f;

    [Header("Mode Detect")]
    public GameObject[] modeGroup;   //EnjoyMode NDBB OSK


    /// <summary>
    /// OnEnable assigns this. Enemy and EnemyBullet read it in their own OnEnable, so this
    /// controller must be enabled before they are or they miss the combo hooks.
    /// </summary>
    public static BattleController current;

    void PlayerHurtUpdate()
    {
        playerHurtTime++;
    }

	void OnEnable()
    {
        current = this;
        score = 0;
        combo = 0;
        maxCombo = 0;
        timerClock = 0;
        startTimer = false;
        playerHurtTime = 0;
        //Charactor Assignment
        if (CharacterSelection.currentSelectedCharacterInfo != null && !doNotCreateCurrentSelectedCharacter)
        {
            CharacterInfo cInfo = CharacterSelection.currentSelectedCharacterInfo;
            GameObject.Instantiate(cInfo.body, this.characterCreatePosition , Quaternion.identity);
            Debug.Log("Yes ," + CharacterSelection.currentSelectedCharacterInfo.characterName);
        }
        else
        {
            // The default is written back as the selection so that later reads of
            // currentSelectedCharacterInfo are not null.
            GameObject.Instantiate(defaultCharacterInfo.body, characterCreatePosition, Quaternion.identity);
            CharacterSelection.currentSelectedCharacterInfo = defaultCharacterInfo;
        }

        //Register Events

        Player.OnPlayerNoChance.AddListener(ActivateNoChanceUi);

        // Each listener added here has a matching RemoveListener in OnDisable. Without it, a
        // reloaded scene would leave listeners pointing at the destroyed controller.
        Player.OnPlayerDie.AddListener(RegisterChance);
        Player.OnPlayerHurt.AddListener(RegisterHp);
        Player.OnPlayerHurt.AddListener(PlayerHurtUpdate);

        Player.OnPlayerRevive.AddListener(RegisterChance);
        Player.OnPlayerRevive.AddListener(RegisterHp);
        Player.OnPlayerRevive.AddListener(RegisterBombCount);

        //Mode Detect
        modeGroup[0].SetActive(GlobalSettings.enjoyMode);
        modeGroup[1].SetActive(GlobalSettings.noDamageBetweenBullet);
        modeGroup[2].SetActive(GlobalSettings.oneShotKill);

    }

    void Update()
    {
        if (startTimer)
        {
            timerClock += Time.deltaTime;
        }
    }

    void OnDisable()
    {
        // GetInt returns 0 for a missing key, so the first battle simply stores its own score. The
        // saved total grows by one battle's score each time this component is disabled.
        PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore") + score);
        PlayerPrefs.Save();

        Player.OnPlayerNoChance.RemoveListener(ActivateNoChanceUi);

        Player.OnPlayerDie.RemoveListener(RegisterChance);
        Player.OnPlayerHurt.RemoveListener(RegisterHp);
        Player.OnPlayerHurt.RemoveListener(PlayerHurtUpdate);

        Player.OnPlayerRevive.RemoveListener(RegisterChance);
        Player.OnPlayerRevive.RemoveListener(RegisterHp);
        Player.OnPlayerRevive.RemoveListener(RegisterBombCount);
    }
    public void RegisterHp()
    {
        // Scales the bar on x only, so a full bar has scale 1 and an empty bar has scale 0.
        hpBar.transform.localScale = new Vector3(Player.current.hp / Player.current.hpMax, 1);
    }
    public void RegisterChance()
    {
        chanceText.text = "Chance : " + Player.current.chance;
    }
    public void ActivateNoChanceUi()
    {
        this.noChanceUi.SetActive(true);
    }
    public int GetScore()
    {
        return score;
    }
    public void AddScore(int value)
    {
        int beforeScore = score;
        // The multiplier steps up with each full block of comboPerBonus kills. For example, with
        // combo 45 and comboPerBonus 20, 45/20 is 2, so 100 points become 100 × 1.1² = 121,
        // truncated to int.
        float workingScore = value * Mathf.Pow(comboBonusRate, combo / comboPerBonus);
        score += (int)workingScore;
        scoreText.text = "Score : " + score;

        // Counts the thresholds crossed by this one addition. For example, going from 49,900 to
        // 50,021 with scorePerBomb 50,000 gives 1 − 0 = 1 bomb. Skipping past two multiples at
        // once gives 2.
        int bonus = score / scorePerBomb - beforeScore / scorePerBomb;
        if (bonus > 0)
        {
            Player.current.bomb += bonus;
            RegisterBombCount();
        }

        // Only one chance is added here even if chanceBonus is greater than 1. The player also
        // gets 3 seconds of invincibility with the second argument set to true.
        int chanceBonus = score / chanceBonusScore - beforeScore / chanceBonusScore;
        if (chanceBonus > 0)
        {
            Player.current.AddChance();
            Player.current.SetInvicible(3, true);
            RegisterChance();
        }

        if (triggerWOAByScore && wrathOfAngelTimeLine)
        {
            // The timeline starts once per triggerScore multiple crossed, and only when score
            // triggering is on and a timeline is assigned.
            int criticalTriggerScore = score / triggerScore - beforeScore / triggerScore;
            if(criticalTriggerScore > 0)
            {
                Debug.Log("Wrath Of Angel");
                wrathOfAngelTimeLine.Begin();
            }
        }


    }
    public void UpdateCombo()
    {
        combo += 1;
        comboCountText.text = "Combo " + combo.ToString();
        // Starting and stopping by name lets StopCoroutine cancel the running countdown, so each
        // call restarts the full comboCd window.
        StopCoroutine("ComboCd");
        StartCoroutine("ComboCd");
        if (combo > maxCombo) maxCombo = combo;
    }
    /// <summary>
    /// Restarts the combo countdown and refreshes the display without counting a kill. EnemyBullet
    /// uses this when a bullet is destroyed.
    /// </summary>
    public void UpdateComboWithoutAddCount()
    {
        comboCountText.text = "Combo " + combo.ToString();
        StopCoroutine("ComboCd");
        StartCoroutine("ComboCd");
        if (combo > maxCombo) maxCombo = combo;
    }
    /// <summary>
    /// After comboCd seconds without a restart, the combo drops to 0. maxCombo keeps its peak.
    /// </summary>
    IEnumerator ComboCd()
    {
        yield return new WaitForSeconds(comboCd);
        combo = 0;
        comboCountText.text = "Combo " + combo.ToString();
    }
    public void RegisterBombCount()
    {
        specialText.text = "Special : " + Player.current.bomb;
    }
    public void SetEnemyLife(float hp , float hpMax)
    {

    }
    /// <summary>
    /// Reloads the current scene by name after the delay. That reload disables this controller, and
    /// OnDisable then saves the score.
    /// </summary>
    public void ReloadScene(float delayTime)
    {
        Debug.Log("BattleController's SceneLoading");
        StartCoroutine(LoadSceneAux(delayTime , SceneManager.GetActiveScene().name));
        
    }
    IEnumerator LoadSceneAux(float delayTime , string sceneName)
    {
        yield return new WaitForSeconds(delayTime);
        SceneManager.LoadScene(sceneName);
    }
    public void RegisterAndShowScoreBoard()
    {
        this.scoreBoardCanvas.SetActive(true);
        // Stops the timer before reading it, so the clear time shown is the value at this call.
        boardScoreText.text = "Score : " + score;
        SetTimer(false);
        // Drops the fraction, so 12.9 seconds shows as "12s".
        cleatTimeText.text = "Clear Time : " + ((int)timerClock).ToString() + "s";
        maxComboText.text = "Max Combo : " + maxCombo.ToString();
        hurtTimeText.text = "Hurt : " + playerHurtTime.ToString();
        leftChanceText.text = "Left Chance : " + Player.current.chance.ToString();

        // Appends to whatever modeText already contains rather than replacing it.
        if (GlobalSettings.enjoyMode) modeText.text += "Enjoy ";
        if (GlobalSettings.noDamageBetweenBullet) modeText.text += "NDBB ";
        if (GlobalSettings.oneShotKill) modeText.text += "OneShotKilled";
    }

    /// <summary>
    /// Update advances timerClock by frame time only while this is true. The timer begins at false
    /// on each enable.
    /// </summary>
    public void SetTimer(bool startOrStop)
    {
        startTimer = startOrStop;
    }

}
