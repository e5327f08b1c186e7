using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : HostTest
{
    static Text T() { return Stage.NewText("Text"); }
    static AudioClip Clip(string name) { return AudioClip.Create(name, 441000, 1, 44100, false); }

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
        m.music = Clip(name);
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

    /// <summary>The buttons' labels; clicks the one at index (if any) as the UI would.</summary>
    static string Buttons(Transform group, int click = -1)
    {
        if (click >= 0) group.GetChild(click).GetComponent<Button>().onClick.Invoke();
        string s = "";
        for (int i = 0; i < group.childCount; i++) s += group.GetChild(i).GetComponentInChildren<Text>().text + " ";
        return s;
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
        s.Name = T();
        s.Intro = T();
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
        Assert.True(s.characterImage.sprite == ode.image && s.circleImageGroup[0].color.g == 0 && s.startButton.activeSelf);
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
        gal.characterNameText = T();
        gal.characterIntroText = T();
        gal.circles = new[] { Stage.Child<Image>(g, "Circle") };
        gal.originalCharacter = gal.characterList[0];
        gal.lockedCharacter = Info("???");
        int clicks = 0;
        gal.clickButtonGeneralEvent.AddListener(() => clicks++);
        g.SetActive(true);
        Host.Frame();
        Assert.Equal("Ixya", gal.characterNameText.text);
        Assert.Equal("Ixya Ode ??? ", Buttons(gal.characterButtonGroup, 2));
        Assert.Same(gal.lockedCharacter.image, gal.characterImage.sprite);
        Buttons(gal.characterButtonGroup, 1);
        Assert.Equal("Ode Ode", gal.characterNameText.text + " " + gal.characterIntroText.text);
        Assert.Same(gal.characterList[1].circle, gal.circles[0].sprite);
        Assert.Equal(2, clicks);
        NoErrors();
    }

    [Fact]
    public void MusicRoomPlaysClickedTracksFromTheStartLocksAndPauses()
    {
        GameObject b = Stage.Inactive("Bgm");
        AudioSource src = b.AddComponent<BgmPlayer>().GetComponent<AudioSource>();
        GameObject g = Stage.Inactive("MusicRoom");
        MusicRoom room = g.AddComponent<MusicRoom>();
        room.musicList = new List<MusicInfo> { Music("Dawn"), Music("Sun", false, "SunKey") };
        room.musicButton = ButtonPrefab();
        Transform group = room.musicButtonGroup = new GameObject("Group").transform;
        room.bgmPlayer = src;
        room.musicNameText = T();
        room.musicIntroText = T();
        room.stopButtonText = T();
        room.originalMusic = room.musicList[0];
        room.lockedMusic = Music("???");
        b.SetActive(true);
        g.SetActive(true);
        Host.Run(1);
        Assert.True(src.isPlaying && src.clip == room.originalMusic.music && src.time > 0.9f);
        Assert.Equal("Dawn ??? ", Buttons(group, 1));
        Assert.True(room.musicNameText.text == "???" && src.clip == room.lockedMusic.music);
        Buttons(group, 0);
        Assert.True(src.isPlaying && src.time == 0 && src.clip == room.originalMusic.music);
        room.ClickStopButton();
        Assert.Equal("- PLAY -", room.stopButtonText.text);
        Host.Run(2.1f);
        Assert.False(src.isPlaying);
        room.ClickStopButton();
        Assert.True(src.isPlaying && src.volume == 1 && room.stopButtonText.text == "- PAUSE -");
        room.ClickStopButton();
        Host.Run(1);
        Buttons(group, 0);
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

    [Fact]
    public void SkillTreeSelectsUpToTheMaxLocksByLevelAndShowsLevelAndExp()
    {
        PlayerPrefs.SetInt("TotalScore", 2500);
        string[] kept = { "X", "Y", "Z", "Locked" };
        for (int i = 0; i < 4; i++) PlayerPrefs.SetString("PlayerSkill" + i, kept[i]);
        AudioSource music = Stage.GameManager(null).GetComponent<AudioSource>();
        GameObject g = Stage.Inactive("Panel");
        SkillTreeUiPanel p = g.AddComponent<SkillTreeUiPanel>();
        p.bgm = Clip("Tree");
        p.levelUpScore = 1000;
        p.skillCountText = T();
        p.skillCountMaxText = p.skillInfo = p.skillType = p.state = T();
        p.skillName = T();
        p.unlockLevel = T();
        p.levelText = T();
        p.expText = T();
        p.expBar = new GameObject("ExpBar").AddComponent<Image>();
        p.introductionGroup = new GameObject("Intro");
        SkillButton a = Skill(g, "A", 2), b = Skill(g, "B", 0), locked = Skill(g, "Locked", 3);
        g.SetActive(true);
        Host.Run(0.2f);
        Assert.Equal("Lv 2|Exp : 500 / 1000", p.levelText.text + "|" + p.expText.text);
        Assert.True(PlayerPrefs.GetInt("Level") == 2 && p.expBar.transform.localScale.x == 0.5f);
        Assert.True(music.isPlaying && music.clip == p.bgm);
        Assert.False(locked.GetComponent<Button>().interactable);
        Assert.Equal("Current Skill Count : 3", p.skillCountText.text);
        a.ClickSkillButton();
        Assert.True(PlayerPrefs.GetString("PlayerSkill3") == "A" && a.GetComponentInChildren<Text>().enabled);
        b.ClickSkillButton();
        Assert.Equal("Current Skill Count : 4", p.skillCountText.text);
        Assert.False(b.GetComponentInChildren<Text>(true).enabled);
        a.ClickSkillButton();
        Assert.Equal("Current Skill Count : 3", p.skillCountText.text);
        Assert.False(PlayerPrefs.HasKey("PlayerSkill3"));
        b.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData());
        Assert.Equal("Name : B|Unlock Level : 0", p.skillName.text + "|" + p.unlockLevel.text);
        NoErrors();
    }

    [Fact]
    public void RecordsAreRegisteredSavedLockAndUnlockAndCleared()
    {
        AchievementManager am = new GameObject("Achievements").AddComponent<AchievementManager>();
        am.RegisterAchievementAddName("NoMiss");
        am.RegisterAchievement("Clear");
        Stage.Camera();
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        am.RegisterAchievementAddName("NoMiss");
        new GameObject("Ending").AddComponent<EndingController>();
        new GameObject("Start").AddComponent<StartScene>();
        Host.Frame();
        Assert.True(PlayerPrefs.HasKey("TotalScore") && PlayerPrefs.GetInt(EndingController.randomModeLock) == 1);
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Assert.True(PlayerPrefs.HasKey("Clear") && PlayerPrefs.HasKey("NoMissIxya"));
        GameObject[] locked = { Stage.Inactive("Open"), Stage.Inactive("Shut"), Stage.Inactive("Evented") };
        locked[0].AddComponent<LockerByAchievement>().achievementName = new[] { "Clear" };
        locked[1].AddComponent<LockerByAchievement>().achievementName = new[] { "Clear", "Ending" };
        LockerByAchievement e = locked[2].AddComponent<LockerByAchievement>();
        e.achievementName = new[] { "Ending" };
        e.notJustDeactivate = true;
        int raised = 0;
        e.events.AddListener(() => raised++);
        foreach (GameObject g in locked) g.SetActive(true);
        Assert.True(locked[0].activeSelf && !locked[1].activeSelf && locked[2].activeSelf && raised == 1);
        am.ClearRecord();
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Assert.False(PlayerPrefs.HasKey("Clear"));
        NoErrors();
    }

    static SceneLoader Loader(string scene, float time, bool enabled = true)
    {
        GameObject g = Stage.Inactive("Loader");
        SceneLoader l = g.AddComponent<SceneLoader>();
        l.sceneName = scene;
        l.time = time;
        l.enabled = enabled;
        g.SetActive(true);
        return l;
    }

    [Fact]
    public void ScenesLoadByNameAfterTimeReloadBranchByPlayerAndReturnToStart()
    {
        List<string> loaded = new List<string>();
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);
        Loader("Menu", 1);
        Host.Run(0.98f);
        Assert.Empty(loaded);
        Host.Frame();
        Loader("", 0).type = SceneLoader.Type.ReloadCurrent;
        Host.Frame();
        Assert.Equal(new[] { "Menu", "Menu" }, loaded);
        Stage.Camera();
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        Object.DontDestroyOnLoad(Player.current.gameObject);
        SceneLoader byPlayer = Loader("", 0, false);
        byPlayer.sceneNameBranches = new[] { "OdeEnd", "IxyaEnd" };
        byPlayer.playerNameList = new[] { "Ode", "Ixya" };
        byPlayer.destroyPlayer = true;
        byPlayer.LoadSceneByPlayerName();
        Host.Frame();
        Assert.True(SceneManager.GetActiveScene().name == "IxyaEnd" && !Player.current);
        GameObject c = Stage.Inactive("Controller");
        SceneController sc = c.AddComponent<SceneController>();
        sc.endTime = 1;
        sc.endEffect = Stage.Inactive("Effect");
        c.SetActive(true);
        c.SetActive(false);
        Assert.True(sc.endEffect.activeSelf);
        Host.Run(1.02f);
        Assert.Equal(GameManager.StartScene, SceneManager.GetActiveScene().name);
        NoErrors();
    }

    static GameManager Manager(GameObject character)
    {
        GameObject g = Stage.Inactive("GameManager");
        GameManager m = g.AddComponent<GameManager>();
        g.AddComponent<AudioSource>();
        m.character = character;
        m.adjustDifficulty = 3;
        g.SetActive(true);
        return m;
    }

    [Fact]
    public void GameManagerAndResolutionAreKeptAcrossScenes()
    {
        CameraAdjust.isScreenAdjusted = false;
        new GameObject("Camera").AddComponent<CameraAdjust>().screenWidth = 800;
        GameManager first = Manager(Stage.Ixya().body), again = null;
        Host.Frame();
        SceneManager.sceneLoaded += (s, m) =>
        {
            again = Manager(null);
            new GameObject("Camera").AddComponent<CameraAdjust>();
        };
        SceneManager.LoadScene("Stage2");
        Host.Run(0.04f);
        Assert.True(first && !again && GameManager.current == first && Screen.width == 800);
        Assert.Equal(2, GameManager.GetDifficultyForUse());
        Assert.NotNull(first.CreatePlayer().GetComponent<Ixya>());
        AudioSource music = first.GetComponent<AudioSource>();
        AudioClip clip = Clip("Stage2");
        first.PlayBgm(clip);
        Host.Run(1);
        first.PauseBgm();
        Assert.False(music.isPlaying);
        first.PlayBgm();
        Assert.True(music.isPlaying && music.clip == clip && music.time > 0.9f);
        NoErrors();
    }

    static BgmPlayer Bgm(AudioClip clip)
    {
        GameObject g = Stage.Inactive("Bgm");
        BgmPlayer b = g.AddComponent<BgmPlayer>();
        g.GetComponent<AudioSource>().clip = clip;
        g.GetComponent<AudioSource>().volume = 0.8f;
        g.SetActive(true);
        return b;
    }

    [Fact]
    public void BgmPlayerFadesInEndsRestartsAndIsKeptOrReplacedAcrossScenes()
    {
        AudioClip title = Clip("Title");
        BgmPlayer first = Bgm(title), next = null;
        AudioSource src = first.GetComponent<AudioSource>();
        Assert.True(src.isPlaying && src.volume == 0);
        Host.Run(1);
        Assert.Equal(0.4f, src.volume, 2);
        Host.Run(1.5f);
        Assert.Equal(0.8f, src.volume, 2);
        first.End();
        Host.Run(1);
        Assert.True(src.isPlaying && src.volume < 0.31f);
        Host.Run(1.1f);
        Assert.False(src.isPlaying);
        first.Restart();
        Assert.True(src.isPlaying && src.volume == 0.8f);
        SceneManager.sceneLoaded += (s, m) => next = Bgm(s.name == "Menu" ? title : Clip(s.name));
        SceneManager.LoadScene("Menu");
        Host.Run(0.04f);
        Assert.True(first && !next);
        SceneManager.LoadScene("Stage");
        Host.Run(0.04f);
        Assert.True(next && !first);
        AudioSource now = next.GetComponent<AudioSource>();
        first.StopCurrentBgm();
        Assert.False(now.isPlaying);
        first.ContinueCurrentBgm();
        Host.Run(1);
        Assert.True(now.isPlaying && now.time > 0.9f);
        first.RestartCurrentBgm();
        Assert.True(now.isPlaying && now.time == 0);
        NoErrors();
    }
}
