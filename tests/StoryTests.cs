using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : HostTest
{
    class Count : MonoBehaviour { public static Count last; public int n; void OnEnable() { n++; last = this; } }

    static T[] Two<T>(string name) where T : Component
    {
        return new[] { new GameObject(name + 0).AddComponent<T>(), new GameObject(name + 1).AddComponent<T>() };
    }

    static CharacterInfo Who(string name)
    {
        CharacterInfo c = ScriptableObject.CreateInstance<CharacterInfo>();
        c.characterName = name;
        c.image = new Sprite();
        c.circle = new Sprite();
        return c;
    }

    static TalkContent Content(string text, CharacterInfo a, CharacterInfo b)
    {
        TalkContent c = ScriptableObject.CreateInstance<TalkContent>();
        c.talkers = new[] { a, b };
        c.content = text;
        c.talkerNameInContent = new[] { "A", "B" };
        c.markBetweenNameAndWords = "[";
        return c;
    }

    static Talk NewTalk()
    {
        Talk t = Stage.Inactive("Talk").AddComponent<Talk>();
        t.talkerNameText = Two<Text>("Name");
        t.circleImage = Two<Image>("Circle");
        t.talkerImage = Two<Image>("Image");
        t.talkerWordsText = Two<Text>("Words");
        t.animGroup = new GameObject("Anims");
        Stage.Child<Animator>(t.animGroup, "Anim");
        t.endTalkDelay = 0.5f;
        return t;
    }

    static void Press(string button, float v = 1)
    {
        Input.SetAxis(button, v);
        Host.Frame();
        Input.SetAxis(button, 0);
        Host.Frame();
    }

    [Fact]
    public void ChapterIntroShowsTheCharactersBranchOrDefaultsAndPutsTheBossIn()
    {
        Stage.Border();
        CharacterInfo ixya = Stage.Ixya(), odeBoss = Who("OdeBoss"), boss = Who("Boss");
        boss.body = Host.Prefab("Boss");
        boss.body.AddComponent<Enemy>();
        ChapterInfo ch = ScriptableObject.CreateInstance<ChapterInfo>();
        ch.chapterName = "Ch 1";
        ch.introduction = "Intro";
        ch.themeMusic = AudioClip.Create("Theme", 100, 1, 100, false);
        ch.defaultTalk = Content("", ixya, boss);
        ch.nextSceneName = "Next";
        ch.bossAppearPosition = new Vector2(1, 2);
        ChapterInfo.CharacterBranch mine = new ChapterInfo.CharacterBranch { characterName = "Ixya", bossInfo = boss, startTalk = Content("", ixya, boss), endTalk = Content("", ixya, boss), nextSceneName = "IxyaNext" };
        ch.characterBranch = new[] { new ChapterInfo.CharacterBranch { characterName = "Ode", bossInfo = odeBoss, nextSceneName = "" }, mine };
        ChapterInfoLoader l = Stage.Inactive("Loader").AddComponent<ChapterInfoLoader>();
        l.chapterInfo = ch;
        l.chapterNameText = Stage.NewText("Name");
        l.chapterIntroText = Stage.NewText("Intro");
        l.circle = new GameObject("Circle").AddComponent<Image>();
        l.bgm = new GameObject("Bgm").AddComponent<AudioSource>();
        l.startTalk = NewTalk();
        l.endTalk = NewTalk();
        l.sceneLoader = Stage.Inactive("SceneLoader").AddComponent<SceneLoader>();
        CharacterSelection.currentSelectedCharacterInfo = ixya;
        l.gameObject.SetActive(true);
        Assert.Equal(new object[] { "Ch 1", "Intro", boss.circle, ch.themeMusic, "IxyaNext", mine.startTalk, mine.endTalk },
            new object[] { l.chapterNameText.text, l.chapterIntroText.text, l.circle.sprite, l.bgm.clip, l.sceneLoader.sceneName, l.startTalk.talkContent, l.endTalk.talkContent });
        l.CreateBossFake();
        Host.Frame();
        Enemy e = Enemy.GetAllEnemy()[0];
        Assert.True(e.invicible);
        Assert.True(new Vector3(1, 2) == e.transform.position);

        mine.nextSceneName = "";
        l.gameObject.SetActive(false);
        l.gameObject.SetActive(true);
        Assert.Equal("Next", l.sceneLoader.sceneName);
        CharacterSelection.currentSelectedCharacterInfo = null;
        l.gameObject.SetActive(false);
        l.gameObject.SetActive(true);
        Assert.Equal(new object[] { odeBoss.circle, ch.defaultTalk, ch.defaultTalk }, new object[] { l.circle.sprite, l.startTalk.talkContent, l.endTalk.talkContent });
        NoErrors();
    }

    [Fact]
    public void TalkTakesThePlayersBranchStepsBackAndForthAndEnds()
    {
        Stage.Camera();
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        CharacterInfo a = Who("Ann"), b = Who("Bob");
        Talk t = NewTalk();
        int began = 0, ended = 0;
        t.talkBeginEvents.AddListener(() => began++);
        t.talkEndEvents.AddListener(() => ended++);
        t.talkContent = Content("A[no]", a, b);
        t.branches = new[] { "Ode", "Ixya" };
        t.contents = new[] { Content("B[ode]", a, b), Content("A[hi]\nB[yo]\nA[bye]\nnot a sentence\nA[x]", a, b) };
        t.gameObject.SetActive(true);
        Assert.Equal(1, began);
        Assert.Equal(3, t.sentenceList.Count);
        Assert.Equal(new object[] { "Ann", "[hi]", a.image, "Bob", "Bob", b.circle }, new object[] { t.talkerNameText[0].text, t.talkerWordsText[0].text, t.talkerImage[0].sprite, t.talkerNameText[1].text, t.talkerWordsText[1].text, t.circleImage[1].sprite });
        Press("Horizontal");
        Assert.Equal("[yo]", t.talkerWordsText[1].text);
        Press("Horizontal");
        Assert.Equal("[bye]", t.talkerWordsText[0].text);
        Press("Horizontal", -1);
        Press("Horizontal", -1);
        Press("Horizontal", -1);
        Assert.Equal("[hi]", t.talkerWordsText[0].text);
        Press("Horizontal");
        Press("Horizontal");
        Assert.Equal(0, ended);
        Press("Horizontal");
        Assert.Equal(1, ended);
        Assert.Equal("End", t.animGroup.GetComponentInChildren<Animator>().playedState);
        Host.Run(0.4f);
        Assert.True(t.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(t.gameObject.activeSelf);

        t.gameObject.SetActive(true);
        Assert.Equal("[hi]", t.talkerWordsText[0].text);
        Press("Jump");
        Press("Jump");
        Assert.Equal(2, ended);
        Host.Run(0.6f);
        Assert.False(t.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void StoryShowsPassagesActsOnTheirObjectsAndEnds()
    {
        GameObject a = Stage.Inactive("A"), b = new GameObject("B"), c = new GameObject("C"), prefab = Host.Prefab("P"), effect = Stage.Inactive("Effect");
        Count count = c.AddComponent<Count>();
        prefab.AddComponent<Count>();
        GameObject g = Stage.Inactive("Story");
        g.transform.position = new Vector3(3, 0);
        AudioSource music = g.AddComponent<AudioSource>();
        music.clip = AudioClip.Create("Bgm", 10000, 1, 100, false);
        g.AddComponent<BgmPlayer>().fadeIn = false;
        Story s = g.AddComponent<Story>();
        s.text = Stage.NewText("Text");
        s.endEffect = effect;
        s.endTime = 1;
        s.passageList.Add(new Story.Passage { text = "Hi", obj = a, type = Story.Passage.Type.activate });
        s.passageList.Add(new Story.Passage { text = "Go on", obj = b, type = Story.Passage.Type.deactivate });
        s.passageList.Add(new Story.Passage { text = "abcdef", obj = c, type = Story.Passage.Type.reactivate });
        s.passageList.Add(new Story.Passage { text = "Made", obj = prefab, type = Story.Passage.Type.create });
        g.SetActive(true);
        Assert.True(a.activeSelf);
        Host.Frame(0.05f);
        Assert.Equal("H", s.text.text);
        Host.Run(0.2f);
        Assert.Equal("Hi", s.text.text);
        Press("Horizontal");
        Assert.False(b.activeSelf);
        Host.Run(0.12f);
        Assert.Equal("Go", s.text.text);
        Press("Horizontal");
        Assert.Equal(2, count.n);
        Host.Run(0.5f);
        Assert.Equal("abcdef", s.text.text);
        Press("Horizontal");
        Assert.True(new Vector3(3, 0) == Count.last.transform.position);
        Host.Run(0.5f);
        Assert.Equal("Made", s.text.text);
        Press("Horizontal");
        Assert.True(effect.activeSelf);
        Host.Run(0.96f);
        Assert.True(g.activeSelf);
        Assert.True(music.volume < 0.6f);
        Host.Frame();
        Assert.False(g.activeSelf);
        NoErrors();
    }

    [Fact]
    public void StoryShowsWholePassagesAndJumpSkips()
    {
        Story s = Stage.Inactive("Story").AddComponent<Story>();
        s.text = Stage.NewText("Text");
        s.wordByWord = false;
        s.passageList.Add(new Story.Passage { text = "One" });
        s.passageList.Add(new Story.Passage { text = "Two" });
        s.passageList.Add(new Story.Passage { text = "Three" });
        s.gameObject.SetActive(true);
        Host.Run(0.1f);
        Assert.Equal("One", s.text.text);
        Press("Jump");
        Press("Horizontal");
        Host.Run(0.2f);
        Assert.Equal("One", s.text.text);
        Host.Run(2.8f);
        Assert.False(s.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void PassageReaderReadsSentencesOnceOrLooping()
    {
        PassageReader r = Stage.Inactive("Reader").AddComponent<PassageReader>();
        r.text = Stage.NewText("Text");
        r.content = "one\ntwo\nthree";
        r.gap = 1;
        PassageReader loop = UnityEngine.Object.Instantiate(r.gameObject).GetComponent<PassageReader>();
        loop.loop = true;
        loop.text = Stage.NewText("LoopText");
        r.gameObject.SetActive(true);
        loop.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("one\n", r.text.text);
        Host.Run(1);
        Assert.Equal("two\n", r.text.text);
        Host.Run(1);
        Assert.Equal("three", r.text.text);
        Assert.True(r.text.enabled);
        Host.Run(1);
        Assert.False(r.text.enabled);
        Assert.Equal("one\n", loop.text.text);
        Assert.True(loop.text.enabled);
        NoErrors();
    }

    static TimeLine.TimePoint Point(float time, GameObject g, TimeLine.TimePoint.Type type)
    {
        return new TimeLine.TimePoint { time = time, point = g, type = type };
    }

    [Fact]
    public void TimeLineActsAtItsTimesPausesLoopsAndBegins()
    {
        GameObject a = Stage.Inactive("A"), b = new GameObject("B"), c = new GameObject("C"), prefab = Host.Prefab("P");
        Count count = b.AddComponent<Count>();
        prefab.AddComponent<Count>();
        TimeLine t = Stage.Inactive("TimeLine").AddComponent<TimeLine>();
        t.transform.position = new Vector3(0, 4);
        t.list.Add(Point(0.5f, a, TimeLine.TimePoint.Type.activate));
        t.list.Add(Point(1, b, TimeLine.TimePoint.Type.reactivate));
        t.list.Add(Point(1.5f, prefab, TimeLine.TimePoint.Type.create));
        t.list.Add(Point(1.5f, c, TimeLine.TimePoint.Type.deactivate));
        t.deactivateSelfIfEnd = true;
        EnemyMovementDesignAux aux = Stage.Inactive("Aux").AddComponent<EnemyMovementDesignAux>();
        aux.timeLine = t;
        aux.timeText = Stage.NewText("Clock");
        aux.gameObject.SetActive(true);
        t.gameObject.SetActive(true);
        Host.Run(0.48f);
        Assert.False(a.activeSelf);
        Host.Frame();
        Assert.True(a.activeSelf);
        t.Pause();
        Host.Run(1);
        Assert.Equal(1, count.n);
        t.Continue();
        Host.Run(0.52f);
        Assert.Equal(2, count.n);
        Assert.Equal("1", aux.timeText.text);
        Host.Run(0.54f);
        Assert.True(new Vector3(0, 4) == Count.last.transform.position);
        Assert.False(c.activeSelf);
        Assert.False(t.gameObject.activeSelf);

        t.loopType = TimeLine.LoopType.loop;
        t.startTime = 0.8f;
        t.Begin();
        Assert.True(t.gameObject.activeSelf);
        Host.Run(0.24f);
        Assert.Equal(3, count.n);
        Host.Run(1);
        Assert.Equal(4, count.n);
        NoErrors();
    }

    [Fact]
    public void ProcessesRunInOrderEndingAtTheirTimeOrWhenDeactivated()
    {
        GameObject g = Stage.Inactive("Processes");
        ProcessController pc = g.AddComponent<ProcessController>();
        pc.deactivateSelfWhenProcessEnd = true;
        ProcessPoint[] p = new ProcessPoint[3];
        for (int i = 0; i < 3; i++)
        {
            p[i] = Stage.Inactive("P" + i, g.transform).AddComponent<ProcessPoint>();
            p[i].timeBeforeSelfDeactivate = i == 1 ? 0 : 1;
            pc.processList.Add(p[i].gameObject);
        }
        p[2].deactivateSelfWhenTimeUp = false;
        g.SetActive(true);
        Host.Frame();
        Assert.True(p[0].gameObject.activeSelf);
        Host.Run(1);
        Assert.False(p[0].gameObject.activeSelf);
        Assert.True(p[1].gameObject.activeSelf);
        Host.Run(2);
        Assert.True(p[1].gameObject.activeSelf);
        p[1].gameObject.SetActive(false);
        Host.Run(1);
        Assert.True(p[2].gameObject.activeSelf);
        Host.Frame();
        Assert.True(p[2].gameObject.activeSelf);
        Assert.True(g.activeSelf);
        Host.Run(0.1f);
        Assert.False(g.activeSelf);
        NoErrors();
    }
}
