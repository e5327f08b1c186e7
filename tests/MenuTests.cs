/*
 * Drives the menu and meta-game components: character selection, gallery, music room, skill tree,
 * achievements and scene loading. Each component is built inactive by New, filled, then switched
 * on, and the tests check PlayerPrefs, UI text and the active scene. Unlocks come from PlayerPrefs
 * keys saved before the component is built.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class MenuTests : HostTest
{
    static T Make<T>() where T : Component => new GameObject().AddComponent<T>();
    /// <summary>
    /// Each clip is ten seconds long: 441000 samples at 44100 Hz.
    /// </summary>
    static AudioClip Clip(string n) => AudioClip.Create(n, 441000, 1, 44100, false);
    static string Scene() => SceneManager.GetActiveScene().name;

    /// <summary>
    /// The component is added while its object is inactive, so set runs before Awake and OnEnable.
    /// </summary>
    static C New<C>(System.Action<C> set) where C : Component
    {
        C c = Stage.Inactive(typeof(C).Name).AddComponent<C>();
        set(c); c.gameObject.SetActive(true);
        return c;
    }

    static CharacterInfo Info(string name, bool unlocked = true, string key = "")
    {
        var c = ScriptableObject.CreateInstance<CharacterInfo>();
        c.characterName = c.introduction = name; c.image = c.circle = new Sprite(); c.unlocked = unlocked; c.unlocker = key;
        return c;
    }

    static MusicInfo Music(string name, bool unlocked = true)
    {
        var m = ScriptableObject.CreateInstance<MusicInfo>();
        m.musicName = m.introduction = name; m.music = Clip(name); m.unlocked = unlocked;
        return m;
    }

    /// <summary>
    /// Generated buttons carry a Text, and Click reads those labels back.
    /// </summary>
    static GameObject ButtonPrefab() => Host.Prefab("Button").AddComponent<Text>().gameObject.AddComponent<Button>().gameObject;

    /// <summary>
    /// Invokes the click on child i, then joins every label under the group in hierarchy order.
    /// </summary>
    static string Click(Transform group, int i)
    {
        group.GetChild(i).GetComponent<Button>().onClick.Invoke();
        return string.Join(" ", group.GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void CharacterSelectionLoadsSavesModesAndShowsTheChoice()
    {
        // Saved before construction, so the toggle loads in the on state.
        PlayerPrefs.SetInt("OneShotKill", 1);
        var s = New<CharacterSelection>(c =>
        {
            c.enjoyModeToggle = c.noDamageBetweenBulletToggle = Make<Toggle>(); c.oneShotKillToggle = Make<Toggle>();
            c.characterImage = Make<Image>(); c.startButton = new GameObject(); c.Name = c.Intro = Make<Text>();
        });
        True(s.oneShotKillToggle.isOn && !s.startButton.activeSelf);
        s.enjoyModeToggle.isOn = true; s.SetEnjoyMode();
        CharacterInfo ode = Info("Ode"); s.ClickIntroButton(ode);
        // The enjoy-mode choice is saved, the clicked character becomes the static selection, and
        // the start button appears.
        True(PlayerPrefs.GetInt("EnjoyMode") == 1 && CharacterSelection.currentSelectedCharacterInfo == ode && s.startButton.activeSelf && s.Name.text == "Ode");
        NoErrors();
    }

    [Fact]
    public void GalleryLocksCharactersAndShowsTheClickedOne()
    {
        // The saved OdeKey unlocks Ode even though Ode is built locked. Lam has no key and shows
        // as the locked placeholder.
        PlayerPrefs.SetInt("OdeKey", 1); int clicks = 0;
        CharacterInfo ode = Info("Ode", false, "OdeKey");
        var gal = New<Gallery>(g =>
        {
            g.characterList = new() { Info("Ixya"), ode, Info("Lam", false) }; g.lockedCharacter = g.originalCharacter = Info("???");
            g.characterButton = ButtonPrefab(); g.characterButtonGroup = new GameObject().transform; g.clickButtonGeneralEvent.AddListener(() => clicks++);
            g.characterImage = Make<Image>(); g.characterNameText = g.characterIntroText = Make<Text>(); g.circles = new[] { Make<Image>() };
        });
        // The frame lets the gallery build its buttons. The labels read "Ixya Ode ???".
        Host.Frame(); Equal("Ixya Ode ???", Click(gal.characterButtonGroup, 1));
        True(gal.characterNameText.text == "Ode" && gal.characterImage.sprite == ode.image && gal.circles[0].sprite == ode.circle && clicks == 1);
        NoErrors();
    }

    [Fact]
    public void MusicRoomPlaysTracksFromTheStartLocksAndPauses()
    {
        // Making a BgmPlayer gives an object that already carries an AudioSource.
        var src = Make<BgmPlayer>().GetComponent<AudioSource>();
        var room = New<MusicRoom>(r =>
        {
            r.musicList = new() { Music("Dawn"), Music("Sun", false) }; r.lockedMusic = Music("???"); r.originalMusic = r.musicList[0];
            r.musicButton = ButtonPrefab(); r.musicButtonGroup = new GameObject().transform; r.bgmPlayer = src;
            r.musicNameText = r.musicIntroText = r.stopButtonText = Make<Text>();
        });
        Host.Frame(); room.ClickStopButton(); Host.Run(1);
        // The buttons read "Dawn ???" and the second button, the locked Sun, is clicked.
        Equal("Dawn ???", Click(room.musicButtonGroup, 1));
        // The locked entry plays the placeholder's clip, and after 1.5 seconds its volume has
        // reached 1.
        Host.Run(1.5f); True(src.isPlaying && src.volume == 1 && src.clip == room.lockedMusic.music && room.musicNameText.text == "???");
        // Stopping makes playback cease within 2.1 seconds.
        room.ClickStopButton(); Host.Run(2.1f); False(src.isPlaying);
        // Pressing stop again resumes playback and shows the pause label.
        room.ClickStopButton(); True(src.isPlaying && room.stopButtonText.text == "- PAUSE -");
        NoErrors();
    }

    static SkillButton Skill(string name, int level) =>
        New<SkillButton>(s => { s.gameObject.AddComponent<Button>(); s.gameObject.AddComponent<Text>(); s.skill = Host.Prefab(name); s.unlockLevel = level; });

    [Fact]
    public void SkillTreeSelectsUpToTheMaxLocksByLevelShowsLevelAndExp()
    {
        // A total of 2500 with 1000 per level gives level 2 and 500 / 1000 experience, a bar scale
        // of 0.5.
        PlayerPrefs.SetInt("TotalScore", 2500);
        // Skill slots 0 to 3 hold X, Y, Z and Locked.
        for (int i = 0; i < 4; i++) PlayerPrefs.SetString("PlayerSkill" + i, "X Y Z Locked".Split()[i]);
        var p = New<SkillTreeUiPanel>(t =>
        {
            t.levelUpScore = 1000; t.skillCountText = Make<Text>(); t.expText = Make<Text>(); t.expBar = Make<Image>(); t.introductionGroup = new GameObject();
            t.levelText = t.skillCountMaxText = t.skillInfo = t.skillType = t.state = t.skillName = t.unlockLevel = Make<Text>();
        });
        Equal("Lv 2|Exp : 500 / 1000|0.5", p.levelText.text + "|" + p.expText.text + "|" + p.expBar.transform.localScale.x);
        SkillButton a = Skill("A", 2), b = Skill("B", 0), locked = Skill("Locked", 3);
        // The Locked skill needs level 3, above the current 2, so its button is not interactive.
        Host.Run(0.2f); False(locked.GetComponent<Button>().interactable);
        // After clicking A then B, slot 3 holds A and the count shows 4.
        a.ClickSkillButton(); b.ClickSkillButton(); Equal("A|Current Skill Count : 4", PlayerPrefs.GetString("PlayerSkill3") + "|" + p.skillCountText.text);
        // Clicking A again drops the count to 3. Hovering over B shows its unlock level.
        a.ClickSkillButton(); b.OnPointerEnter(null); Equal("Current Skill Count : 3|Unlock Level : 0", p.skillCountText.text + "|" + p.unlockLevel.text);
        NoErrors();
    }

    static bool Unlocked(params string[] names) => New<LockerByAchievement>(l => l.achievementName = names).gameObject.activeSelf;

    [Fact]
    public void RecordsAreSavedLockAndUnlockAndAreCleared()
    {
        var am = Make<AchievementManager>(); Make<EndingController>(); Make<StartScene>(); Host.Frame();
        am.RegisterAchievementAddName("NoMiss"); am.RegisterAchievement("Clear");
        // With a player and a selected character, the name-suffixed record NoMissOde is saved.
        // Total score and the random-mode lock are saved as well.
        Make<Player>(); CharacterSelection.currentSelectedCharacterInfo = Info("Ode"); am.RegisterAchievementAddName("NoMiss");
        True(PlayerPrefs.HasKey("NoMissOde") && PlayerPrefs.HasKey("TotalScore") && PlayerPrefs.GetInt(EndingController.randomModeLock) == 1);
        // An unrecorded achievement with notJustDeactivate raises the events once.
        int raised = 0; New<LockerByAchievement>(l => { l.achievementName = new[] { "End" }; l.notJustDeactivate = true; l.events.AddListener(() => raised++); });
        True(Unlocked("Clear") && !Unlocked("End") && raised == 1);
        // ClearRecord deletes the Clear key.
        am.ClearRecord(); False(PlayerPrefs.HasKey("Clear"));
        NoErrors();
    }

    static BgmPlayer Bgm(AudioClip clip) => New<BgmPlayer>(b => b.GetComponent<AudioSource>().clip = clip);

    [Fact]
    public void ScenesLoadKeepingOneGameManagerAndBgmPlayer()
    {
        Make<CameraAdjust>().screenWidth = 800; Stage.Border();
        GameManager gm = Stage.GameManager(Stage.Ixya().body), again = null;
        BgmPlayer bgm = Bgm(Clip("Title")), next = null;
        AudioSource src = bgm.GetComponent<AudioSource>(), music = gm.GetComponent<AudioSource>();
        // Each load makes a new GameManager and BgmPlayer. A Stage load reuses the title clip, and
        // any other scene gets a clip named after it.
        int loads = 0; SceneManager.sceneLoaded += (s, m) => { loads++; again = Make<GameManager>(); next = Bgm(s.name == "Stage" ? src.clip : Clip(s.name)); Make<CameraAdjust>(); };
        New<SceneLoader>(l => l.type = SceneLoader.Type.ReloadCurrent);
        // After the reload the original GameManager and BgmPlayer remain and both new copies are
        // gone. Screen width is 800.
        Host.Run(0.04f); True(loads == 1 && Scene() == "Stage" && gm && !again && bgm && !next && Screen.width == 800);
        gm.PlayBgm(src.clip); Object.DontDestroyOnLoad(gm.CreatePlayer());
        New<SceneLoader>(l =>
        {
            // Ixya is second in the player list, so the second branch, IxyaEnd, is loaded. The
            // load takes one second and destroys the player.
            l.enabled = false; l.time = 1; l.destroyPlayer = true; l.sceneNameBranches = new[] { "OdeEnd", "IxyaEnd" }; l.playerNameList = new[] { "Ode", "Ixya" };
        }).LoadSceneByPlayerName();
        // At 0.98 seconds nothing has loaded yet and the music volume is fading, at about 0.51.
        Host.Run(0.98f); True(loads == 1 && Mathf.Abs(src.volume - 0.51f) < 0.01f);
        bgm.RestartCurrentBgm(); gm.PauseBgm(); True(src.isPlaying && src.time == 0 && !music.isPlaying);
        // The new scene has no player. The old BgmPlayer is gone and the new one remains.
        Host.Run(0.04f); True(Scene() == "IxyaEnd" && !Player.current && next && !bgm);
        // PlayBgm resumes the paused GameManager music partway in, past 0.9 seconds.
        gm.PlayBgm(); True(music.isPlaying && music.time > 0.9f);
        // Even with the controller disabled, one frame is enough to load Credits.
        New<SceneController>(s => s.nextScene = "Credits").enabled = false; Host.Frame(); Equal("Credits", Scene());
        NoErrors();
    }
}
