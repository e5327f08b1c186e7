/*
 * Drives the character selection screen by restoring three game-mode flags into GlobalSettings and
 * their toggles, forwarding toggle changes back to GlobalSettings, and showing a chosen
 * character's details. The choice is kept in a static field so it stays readable after this screen
 * is gone. The start button stays hidden until a character is picked.
 */
using UnityEngine;
using UnityEngine.UI;
public class CharacterSelection : MonoBehaviour 
{
    [Header("UI")]
    public Image characterImage;
    public Image[] circleImageGroup;
    public GameObject startButton;
    public Text Name;
    public Text Intro;


    public static CharacterInfo currentSelectedCharacterInfo;
    [Header("Game Mode Settings")]
    public Toggle enjoyModeToggle;
    public Toggle oneShotKillToggle;
    public Toggle noDamageBetweenBulletToggle;

    void OnEnable()
    {
        // A missing PlayerPrefs key reads as 0, so each mode starts off until it has been stored
        // as 1.
        GlobalSettings.enjoyMode = PlayerPrefs.GetInt("EnjoyMode") == 1;
        enjoyModeToggle.isOn = GlobalSettings.enjoyMode;

        
        GlobalSettings.oneShotKill = PlayerPrefs.GetInt("OneShotKill") == 1;
        oneShotKillToggle.isOn = GlobalSettings.oneShotKill;

        GlobalSettings.noDamageBetweenBullet = PlayerPrefs.GetInt("NoDamageBetweenBullet") == 1;
        noDamageBetweenBulletToggle.isOn = GlobalSettings.noDamageBetweenBullet;
        startButton.SetActive(false);
    }

    public void SetEnjoyMode()
    {
        GlobalSettings.SetEnjoyMode(enjoyModeToggle.isOn);
    }

    public void SetOSK()
    {
        GlobalSettings.SetOSK(oneShotKillToggle.isOn);
    }

    public void SetNDBB()
    {
        GlobalSettings.SetNDBB(noDamageBetweenBulletToggle.isOn);
    }

    public void ClickIntroButton(CharacterInfo ci)
    {
        currentSelectedCharacterInfo = ci;
        this.Name.text = ci.characterName;
        this.Intro.text = ci.introduction;
        this.characterImage.sprite = ci.image;

        // Turning the objects off and on re-runs OnDisable and OnEnable on their components,
        // restarting any effects tied to enabling.
        this.characterImage.gameObject.SetActive(false);
        this.characterImage.gameObject.SetActive(true);
        foreach (Image image in this.circleImageGroup)
        {
            image.sprite = ci.circle;
            image.color = ci.circleColor;

            image.gameObject.SetActive(false);
            image.gameObject.SetActive(true);
        }
        startButton.SetActive(true); 
    }

}
