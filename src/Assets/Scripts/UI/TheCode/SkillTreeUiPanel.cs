/*
 * Sets up the skill tree screen on enable: publishes itself as current, plays its music, restarts
 * the introduction group, derives the level and experience bar from the stored total score, and
 * makes sure every skill slot key exists. The back button loads the start scene after one second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillTreeUiPanel : MonoBehaviour {
    //The number that tell you how many skill you can get.
    public static int maxSkillCount = 4;

    public AudioClip bgm;
    //Max number of stored skill slots.
    public static int maxSelectableSkillCount = 50;
    public Text characterName;
    public Image characterImage;
    //It tell you which Skill was selected to your character.
    public static string playerSkillKeyWord = Stg.General.PlayerPrefsSkillKeyWord;
    public List<GameObject> skillTreeList;

    public Text skillCountText;

    public Text skillCountMaxText;

    public Text skillInfo;

    public Text skillName;

    public Text skillType;

    public Text state;

    public Text unlockLevel;

    public Text levelText;

    public Image expBar;

    public Text expText;

    public GameObject introductionGroup;

    public static SkillTreeUiPanel current;

    public GameObject player;

    public string StartSceneName = "StartScene";

    public int levelUpScore = 2000000;
    
    void OnEnable()
    {
        if (GameManager.current && bgm)
        {
            GameManager.current.PlayBgm(bgm);
        }
        current = this;

        introductionGroup.SetActive(false);
        introductionGroup.SetActive(true);
        int totalScore = PlayerPrefs.GetInt("TotalScore");
        // Integer division gives the level and the remainder the progress; e.g. a total of
        // 4,500,000 with levelUpScore 2,000,000 gives Lv 2, Exp 500000 / 2000000 and a bar scaled
        // to 0.25.
        PlayerPrefs.SetInt("Level", totalScore / levelUpScore);
        expText.text = "Exp : " + totalScore % levelUpScore + " / " + levelUpScore;
        expBar.transform.localScale = new Vector3((float)(totalScore % levelUpScore) / levelUpScore, 1);
        levelText.text = "Lv " + PlayerPrefs.GetInt("Level");
        for (int i = 0; i < maxSelectableSkillCount; i++)
        {
            // Missing slots are created empty, so SkillButton can treat an empty string as a free
            // slot; existing selections are left as they are.
            if (!PlayerPrefs.HasKey(playerSkillKeyWord + i))
            {
                PlayerPrefs.SetString(playerSkillKeyWord + i, string.Empty);

            }
        }
        PlayerPrefs.Save();
    }
    public void ClickBackButton()
    {
        Invoke("ClickBackButtonAux", 1f);
    }
    void ClickBackButtonAux()
    {
        SceneManager.LoadScene(StartSceneName);
    }
}
