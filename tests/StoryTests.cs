using UnityEngine;
using UnityEngine.UI;
using Xunit;
using P = TimeLine.TimePoint;

public class StoryTests : HostTest
{
    class Count : MonoBehaviour { public static Count last; public int n; void OnEnable() { n++; last = this; } }

    static C[] Two<C>() where C : Component { return new[] { new GameObject().AddComponent<C>(), new GameObject().AddComponent<C>() }; }

    static Text Txt() { return Stage.NewText("T"); }

    static void Again(GameObject g) { g.SetActive(false); g.SetActive(true); }

    static CharacterInfo Who(string name)
    {
        CharacterInfo c = ScriptableObject.CreateInstance<CharacterInfo>();
        c.characterName = name;
        c.image = new Sprite();
        c.circle = new Sprite();
        return c;
    }

    static TalkContent Content(string text)
    {
        TalkContent c = ScriptableObject.CreateInstance<TalkContent>();
        c.talkers = new[] { Who("Ann"), Who("Bob") };
        c.content = text;
        c.talkerNameInContent = new[] { "A", "B" };
        c.markBetweenNameAndWords = "[";
        return c;
    }

    static Talk NewTalk()
    {
        Talk t = Stage.Inactive("Talk").AddComponent<Talk>();
        t.talkerNameText = Two<Text>();
        t.circleImage = Two<Image>();
        t.talkerImage = Two<Image>();
        t.talkerWordsText = Two<Text>();
        t.animGroup = new GameObject();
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
    public void ChapterIntroTakesTheCharactersBranchElseDefaultsAndPutsTheBossIn()
    {
        Stage.Border();
        CharacterInfo ixya = Stage.Ixya(), ode = Who("Ode"), boss = Who("Boss");
        boss.body = Host.Prefab("Boss");
        boss.body.AddComponent<Enemy>();
        ChapterInfo.CharacterBranch mine = new ChapterInfo.CharacterBranch { characterName = "Ixya", bossInfo = boss, startTalk = Content(""), endTalk = Content(""), nextSceneName = "IxyaNext" };
        ChapterInfo ch = ScriptableObject.CreateInstance<ChapterInfo>();
        ch.characterBranch = new[] { new ChapterInfo.CharacterBranch { characterName = "Ode", bossInfo = ode, nextSceneName = "" }, mine };
        ch.chapterName = "Ch";
        ch.introduction = "Intro";
        ch.themeMusic = AudioClip.Create("M", 1, 1, 1, false);
        ch.defaultTalk = Content("");
        ch.nextSceneName = "Next";
        ch.bossAppearPosition = new Vector2(1, 2);
        ChapterInfoLoader l = Stage.Inactive("Loader").AddComponent<ChapterInfoLoader>();
        l.chapterInfo = ch;
        l.chapterNameText = Txt();
        l.chapterIntroText = Txt();
        l.circle = new GameObject().AddComponent<Image>();
        l.bgm = new GameObject().AddComponent<AudioSource>();
        l.startTalk = NewTalk();
        l.endTalk = NewTalk();
        l.sceneLoader = Stage.Inactive("SceneLoader").AddComponent<SceneLoader>();
        CharacterSelection.currentSelectedCharacterInfo = ixya;
        l.gameObject.SetActive(true);
        Assert.Equal(new object[] { "Ch", "Intro", boss.circle, ch.themeMusic, "IxyaNext", mine.startTalk, mine.endTalk },
            new object[] { l.chapterNameText.text, l.chapterIntroText.text, l.circle.sprite, l.bgm.clip, l.sceneLoader.sceneName, l.startTalk.talkContent, l.endTalk.talkContent });
        l.CreateBossFake();
        Host.Frame();
        Enemy e = Enemy.GetAllEnemy()[0];
        Assert.True(e.invicible && new Vector3(1, 2) == e.transform.position);
        mine.nextSceneName = "";
        Again(l.gameObject);
        Assert.Equal("Next", l.sceneLoader.sceneName);
        CharacterSelection.currentSelectedCharacterInfo = null;
        Again(l.gameObject);
        Assert.Equal(new object[] { ode.circle, ch.defaultTalk, ch.defaultTalk }, new object[] { l.circle.sprite, l.startTalk.talkContent, l.endTalk.talkContent });
        NoErrors();
    }

    [Fact]
    public void TalkTakesThePlayersBranchStepsBackAndForthAndEnds()
    {
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        Talk t = NewTalk();
        int began = 0, ended = 0;
        t.talkBeginEvents.AddListener(() => began++);
        t.talkEndEvents.AddListener(() => ended++);
        t.talkContent = Content("A[no]");
        t.branches = new[] { "Ode", "Ixya" };
        t.contents = new[] { Content("B[ode]"), Content("A[hi]\nB[yo]\nA[bye]\nnot said\nA[x]") };
        t.gameObject.SetActive(true);
        CharacterInfo[] who = t.contents[1].talkers;
        Assert.Equal(new object[] { 1, 3, "Ann", "[hi]", who[0].image, "Bob", who[1].circle },
            new object[] { began, t.sentenceList.Count, t.talkerNameText[0].text, t.talkerWordsText[0].text, t.talkerImage[0].sprite, t.talkerNameText[1].text, t.circleImage[1].sprite });
        Press("Horizontal");
        Assert.Equal("[yo]", t.talkerWordsText[1].text);
        Press("Horizontal");
        Assert.Equal("[bye]", t.talkerWordsText[0].text);
        for (int i = 0; i < 3; i++) Press("Horizontal", -1);
        Assert.Equal("[hi]", t.talkerWordsText[0].text);
        for (int i = 0; i < 3; i++) Press("Horizontal");
        Assert.Equal(1, ended);
        Assert.Equal("End", t.animGroup.GetComponentInChildren<Animator>().playedState);
        Host.Run(0.46f);
        Assert.True(t.gameObject.activeSelf);
        Host.Frame();
        Assert.False(t.gameObject.activeSelf);
        t.gameObject.SetActive(true);
        Press("Jump");
        Press("Jump");
        Host.Run(0.5f);
        Assert.Equal(2, ended);
        Assert.False(t.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void StoryActsOnItsObjectsTypesPassagesAndEnds()
    {
        GameObject a = Stage.Inactive("A"), b = new GameObject(), c = new GameObject(), prefab = Host.Prefab("P"), effect = Stage.Inactive("E");
        Count count = c.AddComponent<Count>();
        prefab.AddComponent<Count>();
        GameObject g = Stage.Inactive("Story");
        g.transform.position = new Vector3(3, 0);
        AudioSource music = g.AddComponent<AudioSource>();
        g.AddComponent<BgmPlayer>().fadeIn = false;
        Story s = g.AddComponent<Story>();
        s.text = Txt();
        s.endEffect = effect;
        s.endTime = 1;
        s.passageList.Add(new Story.Passage { text = "Hi", obj = a });
        s.passageList.Add(new Story.Passage { text = "Go on", obj = b, type = Story.Passage.Type.deactivate });
        s.passageList.Add(new Story.Passage { text = "abcdef", obj = c, type = Story.Passage.Type.reactivate });
        s.passageList.Add(new Story.Passage { text = "Made", obj = prefab, type = Story.Passage.Type.create });
        g.SetActive(true);
        Assert.True(a.activeSelf);
        Host.Frame(0.05f);
        Assert.Equal("H", s.text.text);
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
        Press("Horizontal");
        Assert.True(effect.activeSelf);
        Host.Run(0.96f);
        Assert.True(g.activeSelf && music.volume < 0.6f);
        Host.Frame();
        Assert.False(g.activeSelf);

        Object.Destroy(g.GetComponent<BgmPlayer>());
        Host.Frame();
        s.wordByWord = false;
        g.SetActive(true);
        Host.Run(0.1f);
        Press("Jump");
        Press("Horizontal");
        Assert.Equal("Hi", s.text.text);
        Host.Run(1);
        Assert.False(g.activeSelf);
        NoErrors();
    }

    [Fact]
    public void PassageReaderReadsItsSentencesOnceOrLooping()
    {
        PassageReader r = Stage.Inactive("Reader").AddComponent<PassageReader>();
        r.content = "one\ntwo";
        r.gap = 1;
        PassageReader loop = Object.Instantiate(r.gameObject).GetComponent<PassageReader>();
        loop.loop = true;
        r.text = Txt();
        loop.text = Txt();
        r.gameObject.SetActive(true);
        loop.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("one\n", r.text.text);
        Host.Run(1);
        Assert.Equal("two", r.text.text);
        Host.Run(1);
        Assert.False(r.text.enabled);
        Assert.True(loop.text.enabled && loop.text.text == "one\n");
        NoErrors();
    }

    [Fact]
    public void TimeLineActsAtItsTimesPausesLoopsAndBegins()
    {
        GameObject a = Stage.Inactive("A"), b = new GameObject(), c = new GameObject(), prefab = Host.Prefab("P");
        Count count = b.AddComponent<Count>();
        prefab.AddComponent<Count>();
        TimeLine t = Stage.Inactive("TimeLine").AddComponent<TimeLine>();
        t.transform.position = new Vector3(0, 4);
        t.list.Add(new P { time = 0.5f, point = a });
        t.list.Add(new P { time = 1, point = b, type = P.Type.reactivate });
        t.list.Add(new P { time = 1.5f, point = prefab, type = P.Type.create });
        t.list.Add(new P { time = 1.5f, point = c, type = P.Type.deactivate });
        t.deactivateSelfIfEnd = true;
        EnemyMovementDesignAux aux = Stage.Inactive("Aux").AddComponent<EnemyMovementDesignAux>();
        aux.timeLine = t;
        aux.timeText = Txt();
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
        Assert.False(c.activeSelf || t.gameObject.activeSelf);
        t.loopType = TimeLine.LoopType.loop;
        t.startTime = 0.8f;
        t.Begin();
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
        Host.Run(1);
        Assert.True(p[0].gameObject.activeSelf);
        Host.Frame();
        Assert.True(!p[0].gameObject.activeSelf && p[1].gameObject.activeSelf);
        Host.Run(2);
        p[1].gameObject.SetActive(false);
        Host.Run(1.02f);
        Assert.True(p[2].gameObject.activeSelf && g.activeSelf);
        Host.Run(0.1f);
        Assert.False(g.activeSelf);
        NoErrors();
    }
}
