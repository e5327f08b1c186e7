using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Prefs = UnityEngine.PlayerPrefs;
using Scenes = UnityEngine.SceneManagement.SceneManager;

public class MenuTests : HostTest
{
    static X N<X>() where X : Component => new GameObject("N").AddComponent<X>();
    static AudioClip Clip(string n) => AudioClip.Create(n, 441000, 1, 44100, false);
    static string Scene() => Scenes.GetActiveScene().name;

    static C New<C>(System.Action<C> set) where C : Component
    {
        C c = Stage.Inactive(typeof(C).Name).AddComponent<C>();
        set(c);
        c.gameObject.SetActive(true);
        return c;
    }

    static CharacterInfo Info(string name, bool unlocked = true, string key = "")
    {
        var c = ScriptableObject.CreateInstance<CharacterInfo>();
        c.characterName = c.introduction = name; c.image = c.circle = new Sprite(); c.unlocked = unlocked; c.unlocker = key;
        return c;
    }

    static MusicInfo Music(string name, bool unlocked = true, string key = "")
    {
        var m = ScriptableObject.CreateInstance<MusicInfo>();
        m.musicName = m.introduction = name; m.music = Clip(name); m.unlocked = unlocked; m.Unlocker = key;
        return m;
    }

    static GameObject ButtonPrefab()
    {
        GameObject b = Host.Prefab("Button");
        Stage.Child<Text>(b, "Label");
        return b.AddComponent<Button>().gameObject;
    }

    static string Click(Transform group, int i)
    {
        group.GetChild(i).GetComponent<Button>().onClick.Invoke();
        string s = "";
        foreach (Text t in group.GetComponentsInChildren<Text>()) s += t.text + " ";
        return s;
    }

    [Fact]
    public void CharacterSelectionLoadsSavesModesAndShowsTheChoice()
    {
        Prefs.SetInt("OneShotKill", 1);
        var s = New<CharacterSelection>(c =>
        {
            c.enjoyModeToggle = N<Toggle>(); c.oneShotKillToggle = N<Toggle>(); c.noDamageBetweenBulletToggle = N<Toggle>();
            c.characterImage = N<Image>(); c.circleImageGroup = new[] { N<Image>() }; c.startButton = new GameObject(); c.Name = c.Intro = N<Text>();
        });
        Assert.True(s.oneShotKillToggle.isOn && GlobalSettings.oneShotKill && !s.startButton.activeSelf);
        s.enjoyModeToggle.isOn = true; s.SetEnjoyMode(); s.oneShotKillToggle.isOn = false; s.SetOSK();
        Assert.True(GlobalSettings.enjoyMode && Prefs.GetInt("EnjoyMode") == 1 && Prefs.GetInt("OneShotKill") == 0);
        CharacterInfo ode = Info("Ode");
        s.ClickIntroButton(ode);
        Assert.True(CharacterSelection.currentSelectedCharacterInfo == ode && s.startButton.activeSelf && s.Name.text == "Ode");
        Assert.True(s.characterImage.sprite == ode.image && s.circleImageGroup[0].sprite == ode.circle);
        NoErrors();
    }

    [Fact]
    public void GalleryLocksCharactersAndShowsTheClickedOne()
    {
        Prefs.SetInt("OdeKey", 1);
        int clicks = 0;
        var gal = New<Gallery>(g =>
        {
            g.characterList = new List<CharacterInfo> { Info("Ixya"), Info("Ode", false, "OdeKey"), Info("Lam", false, "LamKey") };
            g.characterButton = ButtonPrefab(); g.characterButtonGroup = new GameObject().transform; g.lockedCharacter = Info("???");
            g.characterImage = N<Image>(); g.characterNameText = g.characterIntroText = N<Text>(); g.circles = new[] { N<Image>() };
            g.originalCharacter = g.characterList[0]; g.clickButtonGeneralEvent.AddListener(() => clicks++);
        });
        Host.Frame();
        Assert.Equal("Ixya Ode ??? ", Click(gal.characterButtonGroup, 2));
        Assert.Same(gal.lockedCharacter.image, gal.characterImage.sprite);
        Click(gal.characterButtonGroup, 1);
        Assert.True(gal.characterNameText.text == "Ode" && gal.circles[0].sprite == gal.characterList[1].circle && clicks == 2);
        NoErrors();
    }

    [Fact]
    public void MusicRoomPlaysTracksFromTheStartLocksAndPauses()
    {
        var src = New<BgmPlayer>(b => { }).GetComponent<AudioSource>();
        var room = New<MusicRoom>(r =>
        {
            r.musicList = new List<MusicInfo> { Music("Dawn"), Music("Sun", false, "SunKey") }; r.lockedMusic = Music("???");
            r.musicButton = ButtonPrefab(); r.musicButtonGroup = new GameObject().transform; r.bgmPlayer = src;
            r.musicNameText = r.musicIntroText = N<Text>(); r.stopButtonText = N<Text>(); r.originalMusic = r.musicList[0];
        });
        Host.Run(1);
        Assert.True(src.isPlaying && src.time > 0.9f);
        Assert.Equal("Dawn ??? ", Click(room.musicButtonGroup, 1));
        Assert.True(room.musicNameText.text == "???" && src.clip == room.lockedMusic.music);
        Click(room.musicButtonGroup, 0);
        Assert.True(src.isPlaying && src.time == 0 && src.clip == room.originalMusic.music);
        room.ClickStopButton();
        Host.Run(1);
        Assert.True(src.isPlaying && src.volume < 0.6f && room.stopButtonText.text == "- PLAY -");
        Click(room.musicButtonGroup, 0);
        Host.Run(1.5f);
        Assert.True(src.isPlaying && src.volume == 1);
        room.ClickStopButton();
        Host.Run(2.1f);
        Assert.False(src.isPlaying);
        room.ClickStopButton();
        Assert.True(src.isPlaying && room.stopButtonText.text == "- PAUSE -");
        NoErrors();
    }

    static SkillButton Skill(string name, int level) => New<SkillButton>(s =>
    {
        s.gameObject.AddComponent<Button>(); s.gameObject.AddComponent<Text>(); s.skill = Host.Prefab(name); s.unlockLevel = level;
    });

    [Fact]
    public void SkillTreeSelectsUpToTheMaxLocksByLevelShowsLevelAndExp()
    {
        Prefs.SetInt("TotalScore", 2500);
        string[] kept = { "X", "Y", "Z", "Locked" };
        for (int i = 0; i < 4; i++) Prefs.SetString("PlayerSkill" + i, kept[i]);
        var music = Stage.GameManager(null).GetComponent<AudioSource>();
        var p = New<SkillTreeUiPanel>(t =>
        {
            t.bgm = Clip("Tree"); t.levelUpScore = 1000; t.skillCountText = N<Text>(); t.levelText = N<Text>(); t.expText = N<Text>(); t.expBar = N<Image>();
            t.skillCountMaxText = t.skillInfo = t.skillType = t.state = t.skillName = t.unlockLevel = N<Text>(); t.introductionGroup = new GameObject();
        });
        SkillButton a = Skill("A", 2), b = Skill("B", 0), locked = Skill("Locked", 3);
        Host.Run(0.2f);
        Assert.Equal("Lv 2|Exp : 500 / 1000|0.5", p.levelText.text + "|" + p.expText.text + "|" + p.expBar.transform.localScale.x);
        Assert.True(music.isPlaying && music.clip == p.bgm && !locked.GetComponent<Button>().interactable);
        Assert.Equal("Current Skill Count : 3", p.skillCountText.text);
        a.ClickSkillButton();
        Assert.Equal("A", Prefs.GetString("PlayerSkill3"));
        b.ClickSkillButton();
        Assert.EndsWith("4", p.skillCountText.text);
        a.ClickSkillButton();
        b.OnPointerEnter(null);
        Assert.Equal("3|Unlock Level : 0", p.skillCountText.text[^1] + "|" + p.unlockLevel.text);
        NoErrors();
    }

    [Fact]
    public void RecordsAreSavedLockAndUnlockAndAreCleared()
    {
        var am = N<AchievementManager>();
        am.RegisterAchievementAddName("NoMiss");
        am.RegisterAchievement("Clear");
        Stage.Border();
        Stage.GameManager(Stage.Ixya().body).CreatePlayer();
        CharacterSelection.currentSelectedCharacterInfo = Info("Ode");
        am.RegisterAchievementAddName("NoMiss");
        N<EndingController>(); N<StartScene>();
        Host.Frame();
        Assert.True(Prefs.HasKey("TotalScore") && Prefs.GetInt(EndingController.randomModeLock) == 1);
        Prefs.FilePath = Prefs.FilePath;
        Assert.True(Prefs.HasKey("Clear") && Prefs.HasKey("NoMissOde"));
        int raised = 0;
        var open = New<LockerByAchievement>(l => l.achievementName = new[] { "Clear" });
        var shut = New<LockerByAchievement>(l => l.achievementName = new[] { "Clear", "End" });
        New<LockerByAchievement>(l => { l.achievementName = new[] { "End" }; l.notJustDeactivate = true; l.events.AddListener(() => raised++); });
        Assert.True(open.gameObject.activeSelf && !shut.gameObject.activeSelf && raised == 1);
        am.ClearRecord();
        Prefs.FilePath = Prefs.FilePath;
        Assert.False(Prefs.HasKey("Clear"));
        NoErrors();
    }

    static GameManager Manager(GameObject body) => New<GameManager>(m => { m.gameObject.AddComponent<AudioSource>(); m.character = body; m.adjustDifficulty = 3; });
    static BgmPlayer Bgm(AudioClip clip) => New<BgmPlayer>(b => { b.GetComponent<AudioSource>().clip = clip; b.GetComponent<AudioSource>().volume = 0.8f; });

    [Fact]
    public void ScenesLoadKeepingOneGameManagerAndBgmPlayer()
    {
        CameraAdjust.isScreenAdjusted = false;
        N<CameraAdjust>().screenWidth = 800;
        Stage.Border();
        AudioClip title = Clip("Title");
        GameManager gm = Manager(Stage.Ixya().body), again = null;
        BgmPlayer bgm = Bgm(title), next = null;
        AudioSource src = bgm.GetComponent<AudioSource>(), music = gm.GetComponent<AudioSource>();
        int loads = 0;
        Scenes.sceneLoaded += (s, m) => { loads++; again = Manager(null); next = Bgm(s.name == "Menu" ? title : Clip(s.name)); N<CameraAdjust>(); };
        New<SceneLoader>(l => { l.sceneName = "Menu"; l.time = 1; });
        Host.Run(0.98f);
        Assert.True(loads == 0 && src.isPlaying && Mathf.Abs(src.volume - 0.39f) < 0.01f);
        Host.Run(0.04f);
        New<SceneLoader>(l => l.type = SceneLoader.Type.ReloadCurrent);
        Host.Run(0.04f);
        Assert.True(loads == 2 && Scene() == "Menu" && gm && !again && GameManager.current == gm && bgm && !next);
        Assert.True(Screen.width == 800 && GameManager.GetDifficultyForUse() == 2);
        Object.DontDestroyOnLoad(gm.CreatePlayer());
        New<SceneLoader>(l =>
        {
            l.enabled = false; l.destroyPlayer = true; l.sceneNameBranches = new[] { "OdeEnd", "IxyaEnd" }; l.playerNameList = new[] { "Ode", "Ixya" };
        }).LoadSceneByPlayerName();
        Host.Run(0.04f);
        Assert.True(Scene() == "IxyaEnd" && !Player.current && next && !bgm);
        src = next.GetComponent<AudioSource>();
        next.StopCurrentBgm();
        bool stopped = !src.isPlaying;
        next.ContinueCurrentBgm();
        gm.PlayBgm(title);
        Host.Run(1);
        next.RestartCurrentBgm();
        gm.PauseBgm();
        Assert.True(stopped && src.isPlaying && src.time == 0 && !music.isPlaying);
        gm.PlayBgm();
        Assert.True(music.isPlaying && music.clip == title && music.time > 0.9f);
        var sc = New<SceneController>(c => { c.endTime = 1; c.endEffect = Stage.Inactive("Effect"); });
        sc.enabled = false;
        Assert.True(sc.endEffect.activeSelf);
        Host.Run(1.02f);
        Assert.Equal(GameManager.StartScene, Scene());
        NoErrors();
    }
}
