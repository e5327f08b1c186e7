using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : HostTest
{
    static CharacterInfo Info(string name, bool unlocked = true, string unlocker = "")
    {
        CharacterInfo c = ScriptableObject.CreateInstance<CharacterInfo>();
        c.characterName = c.introduction = name;
        c.image = c.circle = new Sprite();
        c.circleColor = new Color(1, 0, 0);
        c.unlocked = unlocked;
        c.unlocker = unlocker;
        return c;
    }

    static MusicInfo Music(string name, bool unlocked = true, string unlocker = "")
    {
        MusicInfo m = ScriptableObject.CreateInstance<MusicInfo>();
        m.musicName = m.introduction = name;
        m.music = AudioClip.Create(name, 441000, 1, 44100, false);
        m.unlocked = unlocked;
        m.Unlocker = unlocker;
        return m;
    }

    static GameObject ButtonPrefab()
    {
        GameObject b = Host.Prefab("Button");
        Stage.Child<Text>(b, "Label");
        b.AddComponent<Button>();
        return b;
    }

    static string Label(Transform group, int i)
    {
        return group.GetChild(i).GetComponentInChildren<Text>().text;
    }

    static void Click(Transform group, int i)
    {
        group.GetChild(i).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void CharacterSelectionLoadsAndSavesModesAndShowsTheChoice()
    {
        PlayerPrefs.SetInt("OneShotKill", 1);
        GameObject g = Stage.Inactive("Selection");
        CharacterSelection s = g.AddComponent<CharacterSelection>();
        s.enjoyModeToggle = Stage.Child<Toggle>(g, "Enjoy");
        s.oneShotKillToggle = Stage.Child<Toggle>(g, "OSK");
        s.noDamageBetweenBulletToggle = Stage.Child<Toggle>(g, "NDBB");
        s.characterImage = Stage.Child<Image>(g, "Image");
        s.circleImageGroup = new[] { Stage.Child<Image>(g, "Circle") };
        s.startButton = new GameObject("Start");
        s.Name = Stage.NewText("Name");
        s.Intro = Stage.NewText("Intro");
        g.SetActive(true);
        Assert.True(s.oneShotKillToggle.isOn && GlobalSettings.oneShotKill);
        Assert.False(s.enjoyModeToggle.isOn || s.noDamageBetweenBulletToggle.isOn || s.startButton.activeSelf);
        s.enjoyModeToggle.isOn = true;
        s.SetEnjoyMode();
        s.oneShotKillToggle.isOn = false;
        s.SetOSK();
        ScriptableObject.CreateInstance<GlobalSettings>();
        Assert.True(GlobalSettings.enjoyMode && !GlobalSettings.oneShotKill && PlayerPrefs.GetInt("EnjoyMode") == 1);
        CharacterInfo ode = Info("Ode");
        s.ClickIntroButton(ode);
        Assert.Same(ode, CharacterSelection.currentSelectedCharacterInfo);
        Assert.Equal("Ode Ode", s.Name.text + " " + s.Intro.text);
        Assert.Same(ode.image, s.characterImage.sprite);
        Assert.Equal(0f, s.circleImageGroup[0].color.g);
        Assert.True(s.startButton.activeSelf);
        NoErrors();
    }

    [Fact]
    public void GalleryLocksCharactersUntilUnlockedAndShowsTheClickedOne()
    {
        PlayerPrefs.SetInt("OdeKey", 1);
        GameObject g = Stage.Inactive("Gallery");
        Gallery gal = g.AddComponent<Gallery>();
        gal.characterList = new List<CharacterInfo> { Info("Ixya"), Info("Ode", false, "OdeKey"), Info("Lamentina", false, "LamKey") };
        gal.characterButton = ButtonPrefab();
        gal.characterButtonGroup = new GameObject("Group").transform;
        gal.characterImage = Stage.Child<Image>(g, "Image");
        gal.characterNameText = Stage.NewText("Name");
        gal.characterIntroText = Stage.NewText("Intro");
        gal.circles = new[] { Stage.Child<Image>(g, "Circle") };
        gal.originalCharacter = gal.characterList[0];
        gal.lockedCharacter = Info("???");
        int clicks = 0;
        gal.clickButtonGeneralEvent.AddListener(() => clicks++);
        g.SetActive(true);
        Host.Frame();
        Transform group = gal.characterButtonGroup;
        Assert.Equal("Ixya Ode ???", Label(group, 0) + " " + Label(group, 1) + " " + Label(group, 2));
        Assert.Equal("Ixya", gal.characterNameText.text);
        Click(group, 2);
        Assert.Same(gal.lockedCharacter.image, gal.characterImage.sprite);
        Click(group, 1);
        Assert.Equal("Ode Ode", gal.characterNameText.text + " " + gal.characterIntroText.text);
        Assert.Same(gal.characterList[1].circle, gal.circles[0].sprite);
        Assert.Equal(2, clicks);
        NoErrors();
    }

    [Fact]
    public void MusicRoomPlaysClickedTracksFromTheStartLocksAndPauses()
    {
        GameObject b = Stage.Inactive("Bgm");
        BgmPlayer player = b.AddComponent<BgmPlayer>();
        AudioSource src = b.GetComponent<AudioSource>();
        GameObject g = Stage.Inactive("MusicRoom");
        MusicRoom room = g.AddComponent<MusicRoom>();
        room.musicList = new List<MusicInfo> { Music("Dawn"), Music("Sun", false, "SunKey") };
        room.musicButton = ButtonPrefab();
        room.musicButtonGroup = new GameObject("Group").transform;
        room.bgmPlayer = src;
        room.musicNameText = Stage.NewText("Name");
        room.musicIntroText = Stage.NewText("Intro");
        room.stopButtonText = Stage.NewText("Stop");
        room.originalMusic = room.musicList[0];
        room.lockedMusic = Music("???");
        b.SetActive(true);
        g.SetActive(true);
        Host.Run(1);
        Transform group = room.musicButtonGroup;
        Assert.Equal("Dawn ???", Label(group, 0) + " " + Label(group, 1));
        Assert.True(src.isPlaying && src.clip == room.originalMusic.music && src.time > 0.9f);
        Click(group, 1);
        Assert.Equal("???", room.musicNameText.text);
        Assert.Same(room.lockedMusic.music, src.clip);
        Click(group, 0);
        Assert.True(src.isPlaying && src.time == 0);
        room.ClickStopButton();
        Assert.Equal("- PLAY -", room.stopButtonText.text);
        Host.Run(2.1f);
        Assert.False(src.isPlaying);
        room.ClickStopButton();
        Assert.True(src.isPlaying && src.volume == 1 && room.stopButtonText.text == "- PAUSE -");
        room.ClickStopButton();
        Host.Run(1);
        Click(group, 0);
        Host.Run(1.5f);
        Assert.True(src.isPlaying);
        NoErrors();
    }

    static SkillButton Skill(GameObject panel, string name, int unlockLevel)
    {
        GameObject g = Stage.Inactive(name, panel.transform);
        g.AddComponent<Button>();
        Stage.Child<Text>(g, "Mark");
        SkillButton s = g.AddComponent<SkillButton>();
        s.skillName = name;
        s.skill = Host.Prefab(name);
        s.unlockLevel = unlockLevel;
        g.SetActive(true);
        return s;
    }

    static int SkillCount()
    {
        int n = 0;
        for (int i = 0; i < SkillTreeUiPanel.maxSelectableSkillCount; i++) n += PlayerPrefs.GetString("PlayerSkill" + i) != "" ? 1 : 0;
        return n;
    }

    [Fact]
    public void SkillTreeSelectsUpToTheMaxLocksByLevelAndShowsLevelAndExp()
    {
        PlayerPrefs.SetInt("TotalScore", 2500);
        string[] kept = { "X", "Y", "Z", "Locked" };
        for (int i = 0; i < 4; i++) PlayerPrefs.SetString("PlayerSkill" + i, kept[i]);
        GameManager gm = Stage.GameManager(null);
        GameObject g = Stage.Inactive("Panel");
        SkillTreeUiPanel p = g.AddComponent<SkillTreeUiPanel>();
        p.bgm = AudioClip.Create("Tree", 44100, 1, 44100, false);
        p.levelUpScore = 1000;
        p.skillCountText = Stage.NewText("Count");
        p.skillCountMaxText = Stage.NewText("Max");
        p.skillInfo = Stage.NewText("Info");
        p.skillName = Stage.NewText("Name");
        p.skillType = Stage.NewText("Type");
        p.state = Stage.NewText("State");
        p.unlockLevel = Stage.NewText("Unlock");
        p.levelText = Stage.NewText("Level");
        p.expText = Stage.NewText("Exp");
        p.expBar = Stage.NewText("ExpBar").gameObject.AddComponent<Image>();
        p.introductionGroup = new GameObject("Intro");
        SkillButton a = Skill(g, "A", 2), b = Skill(g, "B", 0), locked = Skill(g, "Locked", 3);
        g.SetActive(true);
        Host.Run(0.2f);
        Assert.Equal("Lv 2", p.levelText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Exp : 500 / 1000", p.expText.text);
        Assert.Equal(0.5f, p.expBar.transform.localScale.x);
        Assert.True(gm.GetComponent<AudioSource>().isPlaying && gm.GetComponent<AudioSource>().clip == p.bgm);
        Assert.False(locked.GetComponent<Button>().interactable);
        Assert.Equal("Current Skill Count : 3", p.skillCountText.text);
        a.ClickSkillButton();
        Assert.Equal("A", PlayerPrefs.GetString("PlayerSkill3"));
        Assert.True(a.GetComponentInChildren<Text>().enabled);
        b.ClickSkillButton();
        Assert.Equal(4, SkillCount());
        Assert.False(b.GetComponentInChildren<Text>(true).enabled);
        a.ClickSkillButton();
        Assert.Equal("Current Skill Count : 3", p.skillCountText.text);
        b.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData());
        Assert.Equal("Name : B|Unlock Level : 0", p.skillName.text + "|" + p.unlockLevel.text);
        NoErrors();
    }
}
