/*
 * Runs a full boss battle and then each spell-card body through the host, checking where the boss
 * and guns end up, the hit-point bar, bullet counts and the battle's events. The constructor
 * builds a border and a battle with the Ixya character, and keeps one enemy bullet prefab that the
 * guns share. Boss and Shots read static state: the boss comes from BossBattleController.boss, and
 * the bullet count comes from the enemy bullet registry. Card carries the running card in the body
 * field. Before each new card it switches the old body off, clears its bullets and puts the boss
 * back at (0, 4), so each bullet count covers one card only.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : HostTest
{
    /// <summary>
    /// body is the running copy made by the last Card call; bullet is the prefab that every Gun
    /// call hands out.
    /// </summary>
    GameObject body, bullet;
    /// <summary>
    /// At and Hit use this when no target is given, so it must be set first, by CreateBoss or by
    /// direct assignment.
    /// </summary>
    static GameObject Boss { get { return BossBattleController.boss; } }
    static int Shots { get { return EnemyBullet.GetAllEnemyBullets().Count; } }

    public BossTests()
    {
        Stage.Border(); Stage.Battle(Stage.Ixya());
        bullet = Stage.EnemyBulletPrefab();
    }

    /// <summary>
    /// Makes an empty child of c at local (x, y). The cards use these nodes as runner, gun, aimer
    /// or creator targets.
    /// </summary>
    static Transform Node(Component c, float x, float y)
    {
        Transform t = new GameObject("Node").transform;
        t.SetParent(c.transform); t.localPosition = new Vector3(x, y);
        return t;
    }

    /// <summary>
    /// Compares positions as Vector2, so z is ignored. The tolerance is 0.05 world units.
    /// </summary>
    static void At(float x, float y, Component t = null) { Assert.True(Vector2.Distance((t ? t.transform : Boss.transform).position, new Vector2(x, y)) < 0.05f); }

    /// <summary>
    /// The circuit body carries an Apocalypse whose runner sits at local (x, 2). Circuit A passes
    /// x=1 and B passes x=-2, and those are the points At expects the boss to reach in each
    /// circuit.
    /// </summary>
    static CircuitInfo Circuit(string name, float lastTime, float x)
    {
        CircuitInfo c = ScriptableObject.CreateInstance<CircuitInfo>();
        c.circuitName = name; c.lastTime = lastTime; c.body = Host.Prefab(name);
        c.body.AddComponent<Apocalypse>().bossRunner = Node(c.body.transform, x, 2);
        return c;
    }

    static void Hit(float damage)
    {
        // The shot appears right on the boss. One frame lets the hit land before the caller checks
        // hp or the bar.
        Object.Instantiate(Stage.PlayerBulletPrefab("Shot", 0.2f, damage), Boss.transform.position, Quaternion.identity); Host.Frame();
    }

    [Fact]
    public void BossBattleGoesOnByDefeatAndTimeOutThenEnds()
    {
        CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
        (info.body = Host.Prefab("Boss")).AddComponent<CircleCollider2D>();
        Enemy e = info.body.AddComponent<Enemy>();
        // The boss has a maximum of 100 hp and is not destroyed when it dies, so the same object
        // lasts through both circuits. A 25-point hit therefore leaves 75/100, which is a bar
        // scale of 0.75.
        e.hpMax = 100; e.doNotDestroyIfDie = true; info.unlocker = "BossSeen"; info.themeMusic = AudioClip.Create("Theme", 44100, 1, 44100, false);
        // Circuit A lasts 20 seconds and is ended early by damage. Circuit B lasts 5 seconds and
        // ends by running out of time.
        info.circuitGroup = new[] { Circuit("A", 20, 1), Circuit("B", 5, -2) };
        // The object stays inactive until every field is set, so the controller's Awake and Start
        // see a complete setup.
        GameObject g = Stage.Inactive("BossBattle");
        g.AddComponent<PlayerOuterController>();
        BossBattleController c = g.AddComponent<BossBattleController>();
        c.bossInfo = info; c.bossBornPosition = new Vector2(0, 4); c.bgm = g.AddComponent<AudioSource>();
        c.circuitAppearEffect = Stage.Inactive("Appear"); c.endEffectFollowBoss = Host.Prefab("EndEffect");
        c.circuitNameText = Stage.NewText("Name"); c.circuitIntroText = Stage.NewText("Intro");
        c.circle = Stage.Child<Image>(g, "Circle"); c.bossHpBar = Stage.Child<Image>(g, "HpBar");
        int circuits = 0, ends = 0;
        c.regisiterCircuitEvents.AddListener(() => circuits++); c.endEvents.AddListener(() => ends++);
        // A second after activation no circuit has registered, so nothing starts before Begin.
        g.SetActive(true); Host.Run(1); Assert.Equal(0, circuits);
        // CreateBoss sets the static boss. The next assertion shows it starts invincible, the
        // unlocker key is saved and the music plays.
        c.CreateBoss(); c.PlayBossMusic(); Host.Run(1);
        e = Boss.GetComponent<Enemy>();
        Assert.True(e.invicible && PlayerPrefs.HasKey("BossSeen") && c.bgm.isPlaying);
        c.Begin(); Assert.True(c.circuitAppearEffect.activeSelf);
        // Within 3.1 seconds the boss reaches circuit A's runner at (1, 2).
        Host.Run(3.1f); At(1, 2);
        Hit(25); Assert.Equal(0.75f, c.bossHpBar.transform.localScale.x);
        // Overkill damage ends circuit A. The register event fires once, the name becomes B, hp
        // refills to 100, the boss turns invincible again and the bar returns to full.
        Hit(1000); Assert.True(circuits == 1 && c.circuitNameText.text == "B" && e.hp == 100 && e.invicible && c.bossHpBar.transform.localScale.x == 1);
        Host.Run(3.1f); At(-2, 2);
        // B started on the overkill and has now run 3.1 + 2 = 5.1 seconds, past its 5-second
        // limit. The second register event has fired and the end effect is the boss's first child.
        Host.Run(2); Assert.True(circuits == 2 && e.transform.GetChild(0).name == "EndEffect(Clone)");
        Host.Run(7.8f); Assert.Equal(0, ends);
        // The end event fires between 7.8 and 8.2 seconds after B ends, and no third circuit
        // registers.
        Host.Run(0.4f); Assert.True(ends == 1 && circuits == 2);
        NoErrors();
    }

    // A circuit body T, filled by set, run for some seconds.
    T Card<T>(float seconds, System.Action<T> set) where T : Component
    {
        // Switching the old body off stops its card from moving the boss or firing during the next
        // card.
        if (body) body.SetActive(false);
        // ToArray snapshots the registry before destroying. The frame that follows lets the
        // deferred destroys finish, so Shots starts from zero.
        foreach (EnemyBullet b in EnemyBullet.GetAllEnemyBullets().ToArray()) Object.Destroy(b.gameObject);
        Host.Frame(); Boss.transform.position = new Vector3(0, 4);
        // set fills the component on a fresh prefab, and a copy is what actually runs. That is why
        // the result is read from body and not from c.
        T c = Host.Prefab(typeof(T).Name).AddComponent<T>();
        set(c); body = Object.Instantiate(c.gameObject); Host.Run(seconds);
        return body.GetComponent<T>();
    }

    /// <summary>
    /// The arguments are angle 0, cooldown 0 and speed 3. CoreTests shows the order: a gun made
    /// with 1 and 5 cools down for one second and fires at speed 5.
    /// </summary>
    GunSystem Gun(Component c) { return Stage.Gun(c.gameObject, bullet, 0, 0, 3); }

    /// <summary>
    /// eulerAngles returns 0–360, so a gun pointing straight down reads 270.
    /// </summary>
    static int Angle(Component c) { return Mathf.RoundToInt(c.transform.eulerAngles.z); }

    [Fact]
    public void SpellCardsMoveTheBossAndFire()
    {
        // No BossBattleController runs in this test, so the boss object is assigned by hand.
        BossBattleController.boss = new GameObject("Boss");
        // Within one second BlackCross moves the boss down from y=4 into the band 1..2.
        Card<BlackCross>(1, c => { }); Assert.InRange(Boss.transform.position.y, 1, 2);
        Card<CrossianBurnlight>(0.1f, c => c.bossRunner = Node(c, 2, 1)); At(2, 1);
        Card<RoseWindow>(0.1f, c => c.gun = Node(c, -2, 1)); At(-2, 1);
        // The gun sits at the body origin and turns to point down, and the boss reaches the runner
        // at (3, 0).
        Assert.Equal(270, Angle(Card<CrossSpearEnemy>(2, c => { c.gun = Node(c, 0, 0); c.bossRunner = Node(c, 3, 0); }).gun));
        At(3, 0);
        // Both cards copy one entry of this table into their gun's cooldown. With the difficulty
        // set in the base class, that entry is 0.5.
        float[] cd = { 1, 0.5f, 0.2f };
        Assert.Equal(0.5f, Card<CrossianDawn>(0, c => { c.gunGroup = new[] { Gun(c) }; c.shootCdDifficultyForMainGun = cd; }).gunGroup[0].cd);
        Assert.Equal(0.5f, Card<MistyBlossom>(0.1f, c => { c.gunList = new[] { Gun(c) }; c.difficultyCd = cd; }).gunList[0].cd);
        Card<EdlightPatio>(0.3f, c =>
        {
            (c.lineGun = Host.Prefab("Line").AddComponent<GunSystem>()).bullet = Stage.EnemyBulletPrefab();
            c.lineGun.bullet.AddComponent<BoxCollider2D>(); c.lineGun.bullet.AddComponent<DelayLine>();
            (c.bulletGun = Host.Prefab("Gun").AddComponent<GunSystem>()).bullet = bullet;
            // Only the second difficulty entry is filled. The test ends with NoErrors, which shows
            // that entry is the one read.
            c.difficultyList = new[] { null, new EdlightPatio.DifficultyList { gunCount = 2, generateDelay = 0.5f, bulletCountPerGun = 3 } };
        });
        Assert.Equal(8, Shots);
        Card<FeatherSwallow>(0.1f, c =>
        {
            (c.gun = Gun(c)).speed = 0; c.bossRunner = Node(c, -3, 2);
            (c.follower = Host.Prefab("Follower")).AddComponent<Follow>().justPosition = true;
        }).ShootWish();
        // The boss goes to the runner at (-3, 2). Two seconds after ShootWish, the first bullet,
        // fired at speed 0, sits at (0, -1).
        At(-3, 2); Host.Run(2); At(0, -1, EnemyBullet.GetAllEnemyBullets()[0]);
        Card<FogGarden>(1, c =>
        {
            (c.gun = Gun(c)).cd = 0.1f; c.gun.bullet = Stage.EnemyBulletPrefab();
            c.difficultyList = new[] { null, new FogGarden.Difficulty { bulletLastTime = 0.5f } };
        });
        // A 0.1-second cooldown with bullets that live 0.5 seconds keeps about 0.5 / 0.1 = 5
        // bullets alive, so the count is checked as a range.
        Assert.InRange(Shots, 4, 6);
        Transform sword = Card<GratingSword>(0.55f, c =>
        {
            c.swordBodyGroup.Add(Stage.Inactive("Sword", c.transform).AddComponent<AutoAnimationSimple>());
            c.swordBodyGroup[0].xPosition = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 10));
            // The sword's x curve runs from 0 to 10 over 10 seconds, and each movement is followed
            // by a 0.5-second pause.
            c.gunGroup = new[] { Gun(c) }; c.movementCdGroup = new[] { 0.5f }; c.shootDelayGroupDifficulty = cd; c.gunRemoveDifficulty = new int[3];
        }).swordBodyGroup[0].transform;
        float x = sword.position.x;
        // After 0.55 seconds the sword has moved past x=0.4. It then holds still for the next 0.5
        // seconds while exactly one bullet is fired.
        Host.Run(0.5f); Assert.True(x > 0.4f && x == sword.position.x && Shots == 1);
        // Once the pause ends, the sword moves on.
        Host.Run(0.2f); Assert.True(sword.position.x > x);
        Card<MorningLightSpear>(0.6f, c =>
        {
            c.chargeEffect = c.pauseBulletEffect = Stage.Inactive("Effect", c.transform);
            c.chargeTime = c.pauseBulletDelay = c.splitDelay = 0.5f;
            c.gun = Gun(c); c.auxGunGroup = new[] { Gun(c) }; c.difficultyBulletGroup = new[] { null, bullet };
        });
        // Charge, pause and split each take 0.5 seconds. After 0.6 seconds two bullets are live.
        Assert.Equal(2, Shots);
        MorningLightSpear1 m1 = Card<MorningLightSpear1>(0.1f, c => { c.hintTransform = Node(c, 0, 0); c.spearGun = Gun(c); });
        // The boss follows the spear gun: moving the gun to (0, 2) puts the boss there after one
        // frame.
        m1.spearGun.transform.position = new Vector3(0, 2); Host.Frame(); At(0, 2);
        m1.AimAtPlayer(); m1.GunShoot();
        // AimAtPlayer turns the gun straight down at the player, and GunShoot fires one bullet.
        Assert.True(Angle(m1.spearGun) == 270 && Shots == 1);
        TheHighestCourt hc = Card<TheHighestCourt>(0.1f, c => { c.aimer = Node(c, 5, 5); c.spearGun = Gun(c); c.bossRunner = Node(c, 1, 3); });
        hc.SetAiming(true); hc.spearGun.transform.position = new Vector3(0, 2); Host.Frame();
        // With aiming on, the aimer moves from its (5, 5) node to the gun at (0, 2). The gun
        // points down, and the boss sits at the runner (1, 3).
        At(1, 3); At(0, 2, hc.aimer); Assert.Equal(270, Angle(hc.spearGun));
        Card<SkyFlame>(0.5f, c =>
        {
            c.coverEffect = Stage.Inactive("Cover", c.transform);
            c.bullet = c.bulletBomber = bullet; c.effectX = Host.Prefab("EffectX");
            c.bomberCountOnce = c.bulletYCount = 1; c.bulletXCount = 2; c.bulletEmitTime = 0.5f;
            c.bossRunner = Node(c, -1, 3);
        });
        // After 0.5 seconds the boss is at the runner and six bullets are live.
        At(-1, 3); Assert.Equal(6, Shots);
        // Checks the speed of the sixth rigidbody under the body 0.35 seconds later.
        Host.Run(0.35f); Assert.Equal(0.5f, body.GetComponentsInChildren<Rigidbody2D>()[5].velocity.magnitude, 3);
        Card<SunlightBurner>(1.2f, c =>
        {
            c.gameObject.AddComponent<Rigidbody2D>(); c.bumpEffect = Host.Prefab("Bump");
            c.startDelay = 0.2f; c.difficultySplitCount = new[] { 1, 3, 5 }; c.splitGun = Gun(c);
        });
        // The split table is {1, 3, 5}. Three bullets are counted, which is the entry at the same
        // position as the 0.5 in the cooldown table.
        Assert.Equal(3, Shots);
        AThousandSuns ts = Card<AThousandSuns>(0, c =>
        {
            c.creator = Node(c, 4, 0).gameObject; c.circle = Stage.Inactive("Circle", c.transform);
            (c.sun = Host.Prefab("Sun")).AddComponent<Rigidbody2D>();
            ThousandSuns s = c.sun.AddComponent<ThousandSuns>(); s.difficultySplitCount = new[] { 1, 3, 5 }; s.splitGun = Gun(s);
        });
        // MoveBoss runs on both the card and a copy of it before the sun and circle start.
        ts.MoveBoss(); Object.Instantiate(ts).MoveBoss(); ts.CreateSun(); ts.ActivateCircle();
        // The boss ends up at the creator node (4, 0).
        Host.Run(3.1f); At(4, 0);
        // One second later the sun is gone from the body and three bullets are live.
        Host.Run(1); Assert.True(!body.GetComponentInChildren<ThousandSuns>() && Shots == 3);
        NoErrors();
    }
}
