/*
 * Exercises the story components: the chapter intro loader, dialogue Talk, Story passages,
 * PassageReader, TimeLine and ProcessController. Each test builds objects inactive, fills their
 * fields, activates them, then drives frames, time and simulated axes through Host and Input. The
 * asserts check visible results such as text, sprites, activeSelf and enable counts. Count keeps
 * the last enabled instance in a static that all tests share, so asserts compare against a
 * specific instance rather than relying on a fresh value.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class StoryTests : HostTest
{
    const string Horizontal = "Horizontal";
    /// <summary>
    /// enables counts how often OnEnable ran on this instance; last changes when another instance
    /// is enabled, which is how the tests detect a newly created copy.
    /// </summary>
    class Count : MonoBehaviour { public static Count last; public int enables; void OnEnable() { enables++; last = this; } }

    static C[] Two<C>() where C : Component => new[] { New<C>(), New<C>() };
    static C New<C>() where C : Component => new GameObject().AddComponent<C>();
    /// <summary>
    /// The object starts inactive, so fields can be set before OnEnable runs; SetActive or Again
    /// then starts the component.
    /// </summary>
    static C Off<C>() where C : Component => Stage.Inactive("").AddComponent<C>();
    static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
    static bool On(Component c) => c.gameObject.activeSelf;
    /// <summary>
    /// Toggling off and on runs OnEnable again on an already configured component.
    /// </summary>
    static void Again(Component c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); }
    /// <summary>
    /// The axis is held for one frame and then reset for another frame, so each call is a single
    /// press followed by a release.
    /// </summary>
    static void Press(string b, float v = 1) { Input.SetAxis(b, v); Host.Frame(); Input.SetAxis(b, 0); Host.Frame(); }

    static CharacterInfo Who(string name)
    {
        var c = Asset<CharacterInfo>();
        c.characterName = name; c.image = c.circle = new Sprite();
        return c;
    }

    static TalkContent Content(string text)
    {
        var c = Asset<TalkContent>();
        // Talkers are named "A" and "B" inside the text, with ":" as the mark, so the line "A:hi"
        // is expected to show Ann saying "hi".
        c.talkers = new[] { Who("Ann"), Who("Bob") }; c.talkerNameInContent = new[] { "A", "B" };
        c.content = text; c.markBetweenNameAndWords = ":";
        return c;
    }

    [Fact]
    public void ChapterIntroFollowsTheBranchElseDefaults()
    {
        CharacterInfo boss = Who("Boss"); (boss.body = Host.Prefab("Boss")).AddComponent<Enemy>();
        var mine = new ChapterInfo.CharacterBranch { characterName = "Ixya", bossInfo = boss, startTalk = Content(""), endTalk = Content(""), nextSceneName = "IxyaNext" };
        var ch = Asset<ChapterInfo>(); ch.characterBranch = new[] { mine }; ch.introduction = "Intro"; ch.nextSceneName = "Next"; ch.defaultTalk = Content("");
        ch.themeMusic = AudioClip.Create("M", 1, 1, 1, false);
        var l = Off<ChapterInfoLoader>(); l.chapterInfo = ch; l.chapterNameText = l.chapterIntroText = New<Text>(); l.circle = New<Image>(); l.bgm = New<AudioSource>();
        l.startTalk = Off<Talk>(); l.endTalk = Off<Talk>(); l.sceneLoader = Off<SceneLoader>();
        // The selected name matches the branch's characterName, so the branch values are expected
        // rather than the chapter defaults.
        CharacterSelection.currentSelectedCharacterInfo = Who("Ixya"); l.gameObject.SetActive(true);
        Equal(new object[] { "Intro", boss.circle, ch.themeMusic, "IxyaNext", mine.startTalk, mine.endTalk },
            new object[] { l.chapterIntroText.text, l.circle.sprite, l.bgm.clip, l.sceneLoader.sceneName, l.startTalk.talkContent, l.endTalk.talkContent });
        // The enemy created from boss.body is expected to have invicible set.
        l.CreateBossFake(); True(Enemy.GetAllEnemy()[0].invicible);
        // With no selected character, reactivation falls back to the chapter's nextSceneName and
        // defaultTalk.
        CharacterSelection.currentSelectedCharacterInfo = null; Again(l); True(l.sceneLoader.sceneName == "Next" && l.startTalk.talkContent == ch.defaultTalk);
        NoErrors();
    }

    [Fact]
    public void TalkFollowsThePlayerStepsAndEnds()
    {
        Stage.Border(); Stage.Battle(Stage.Ixya());
        Talk t = Off<Talk>();
        t.talkerNameText = Two<Text>(); t.talkerWordsText = Two<Text>(); t.circleImage = Two<Image>(); t.talkerImage = Two<Image>();
        t.animGroup = new GameObject(); t.endTalkDelay = 0.5f; Stage.Child<Animator>(t.animGroup, "");
        int began = 0, ended = 0; t.talkBeginEvents.AddListener(() => began++); t.talkEndEvents.AddListener(() => ended++);
        // Branch "Ixya" is at index 1, so with Ixya on stage contents[1] is the talk that plays.
        t.branches = new[] { "Ode", "Ixya" }; t.contents = new[] { Content("B:ode"), Content("A:hi\nByo\nA:bye\nnot said\nA:x") };
        t.gameObject.SetActive(true);
        Equal(new object[] { 1, "Ann", "hi", t.contents[1].talkers[0].image },
            new object[] { began, t.talkerNameText[0].text, t.talkerWordsText[0].text, t.talkerImage[0].sprite });
        Press(Horizontal); Press(Horizontal); Equal("Byo", t.talkerWordsText[1].text);
        // Three back presses from the third step still end on "hi", so going back stops at the
        // first line.
        for (int i = 0; i < 3; i++) Press(Horizontal, -1); Equal("hi", t.talkerWordsText[0].text);
        // Three more forward presses pass the last step, and the child Animator plays "End".
        for (int i = 0; i < 3; i++) Press(Horizontal); Equal("End", t.animGroup.GetComponentInChildren<Animator>().playedState);
        // After endTalkDelay of 0.5 s, the end event fires once and the Talk turns itself off.
        Host.Run(0.5f); True(ended == 1 && !On(t));
        // Jump skips the whole talk and still ends it, so ended reaches 2.
        t.gameObject.SetActive(true); Press("Jump");
        Host.Run(0.5f); False(ended != 2 || On(t));
        // A null talkContent with no matching branch must only avoid errors.
        t.talkContent = null; t.branches[1] = "Lam"; t.gameObject.SetActive(true);
        NoErrors();
    }

    [Fact]
    public void StoryAndPassageReaderTellTheirText()
    {
        GameObject a = Stage.Inactive(""), b = new GameObject();
        Count count = New<Count>();
        Story s = Off<Story>(); s.text = New<Text>(); s.endEffect = Stage.Inactive(""); s.endTime = 1; s.wordByWord = false;
        s.passageList = new()
        {
            new Story.Passage { text = "Hi", obj = a }, new Story.Passage { text = "Go on", obj = b, type = Story.Passage.Type.deactivate },
            new Story.Passage { text = "abcdef", obj = count.gameObject, type = Story.Passage.Type.reactivate }, new Story.Passage { text = "Made", obj = count.gameObject, type = Story.Passage.Type.create }
        };
        AudioSource music = s.gameObject.AddComponent<AudioSource>(); s.gameObject.AddComponent<BgmPlayer>().fadeIn = false;
        s.gameObject.SetActive(true); Host.Run(0.1f); True(a.activeSelf && s.text.text == "Hi");
        // With word-by-word output, "Go on" shows only "Go" after 0.12 s; the deactivate passage
        // turns b off.
        s.wordByWord = true; Press(Horizontal); Host.Run(0.12f); True(!b.activeSelf && s.text.text == "Go");
        Press(Horizontal); Host.Run(0.5f); True(count.enables == 2 && s.text.text == "abcdef");
        // A create passage spawns a new copy, so the last enabled Count is no longer the original.
        Press(Horizontal); True(Count.last != count);
        // After Jump and 0.9 s of the 1 s endTime, the end effect is on and the music has faded,
        // but the story is still active.
        Press("Jump"); Host.Run(0.9f); True(s.endEffect.activeSelf && On(s) && music.volume < 0.6f);
        Host.Run(0.1f); False(On(s));

        PassageReader r = Off<PassageReader>(), loop = Off<PassageReader>();
        r.content = loop.content = "one\ntwo"; r.gap = loop.gap = 1; loop.loop = true;
        r.text = New<Text>(); loop.text = New<Text>(); Again(r); Again(loop);
        // With a gap of 1 s, the second line shows after 1.02 s.
        Host.Run(1.02f); Equal("two", r.text.text);
        // The non-looping reader disables its text after the last line, while the looping one
        // starts again at "one".
        Host.Run(1); True(!r.text.enabled && loop.text.enabled && loop.text.text == "one\n");
        NoErrors();
    }

    [Fact]
    public void TimeLinePlaysPausesLoopsAndBeginsAndProcessesRunInOrder()
    {
        GameObject c = new GameObject(); Count count = New<Count>();
        TimeLine t = Off<TimeLine>(); t.list = new()
        {
            new TimeLine.TimePoint { time = 0.5f, point = Stage.Inactive("") }, new TimeLine.TimePoint { time = 1, point = count.gameObject, type = TimeLine.TimePoint.Type.reactivate },
            new TimeLine.TimePoint { time = 1.5f, point = count.gameObject, type = TimeLine.TimePoint.Type.create }, new TimeLine.TimePoint { time = 1.5f, point = c, type = TimeLine.TimePoint.Type.deactivate }
        };
        t.deactivateSelfIfEnd = true; var aux = New<EnemyMovementDesignAux>(); aux.timeLine = t; aux.timeText = New<Text>();
        t.gameObject.SetActive(true); Host.Run(0.5f); True(t.list[0].point.activeSelf);
        // While paused for 1 s, the reactivate point at time 1 never fires, so only the first
        // enable counts.
        t.Pause(); Host.Run(1); Equal(1, count.enables);
        // 0.52 s after Continue, the time passes 1 and the reactivate point fires; the aux text
        // shows "1".
        t.Continue(); Host.Run(0.52f); True(count.enables == 2 && aux.timeText.text == "1");
        // At 1.5 s, both the create and deactivate points fire, and deactivateSelfIfEnd turns the
        // timeline off.
        Host.Run(0.54f); True(Count.last != count && !c.activeSelf && !On(t));
        t.loopType = TimeLine.LoopType.loop; t.startTime = 0.8f; t.Begin();
        // Starting at 0.8, 1.24 s covers the step to 1 (0.2 s), the end at 1.5, and a second reach
        // of 1 after looping, which gives enables 4.
        Host.Run(1.24f); Equal(4, count.enables);

        var pc = Off<ProcessController>();
        ProcessPoint[] p = { Off<ProcessPoint>(), Off<ProcessPoint>(), Off<ProcessPoint>(), Off<ProcessPoint>() };
        foreach (ProcessPoint x in p) pc.processList.Add(x.gameObject);
        p[0].timeBeforeSelfDeactivate = p[2].timeBeforeSelfDeactivate = 1;
        p[2].deactivateSelfWhenTimeUp = false; pc.deactivateSelfWhenProcessEnd = true;
        // p[0] turns itself off after 1 s and the controller activates p[1].
        pc.gameObject.SetActive(true); Host.Run(1.02f); True(!On(p[0]) && On(p[1]));
        p[1].gameObject.SetActive(false);
        // p[2] keeps itself on when its time is up, yet p[3] is started.
        Host.Run(1.12f); True(On(p[3]) && On(pc));
        p[2].gameObject.SetActive(false); Host.Run(0.2f); True(On(pc));
        // Only after the last process goes off does the controller deactivate itself.
        p[3].gameObject.SetActive(false); Host.Run(0.2f); False(On(pc));
        NoErrors();
    }
}
