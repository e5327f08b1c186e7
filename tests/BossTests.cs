using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : HostTest
{
    GameObject body, bullet;
    static GameObject Boss { get { return BossBattleController.boss; } }
    static int Shots { get { return EnemyBullet.GetAllEnemyBullets().Count; } }
    static int[] Split = { 1, 3, 5 };

    public BossTests()
    {
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        bullet = Stage.EnemyBulletPrefab();
    }

    static Transform Node(Component c, float x, float y)
    {
        Transform t = new GameObject("Node").transform;
        t.SetParent(c.transform, false);
        t.localPosition = new Vector3(x, y);
        return t;
    }

    static void At(float x, float y, Component t = null)
    {
        Assert.True(Vector2.Distance((t ? t.transform : Boss.transform).position, new Vector2(x, y)) < 0.05f);
    }

    static CircuitInfo Circuit(string name, float lastTime, float x)
    {
        CircuitInfo c = ScriptableObject.CreateInstance<CircuitInfo>();
        c.circuitName = name; c.lastTime = lastTime;
        c.body = Host.Prefab(name);
        c.body.AddComponent<Apocalypse>().bossRunner = Node(c.body.transform, x, 2);
        return c;
    }

    static void Hit(float damage)
    {
        Object.Instantiate(Stage.PlayerBulletPrefab("Shot", 0.2f, damage), Boss.transform.position, Quaternion.identity);
        Host.Frame();
    }

    [Fact]
    public void BossBattleGoesOnByDefeatAndTimeOutThenEnds()
    {
        CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
        info.unlocker = "BossSeen"; info.body = Host.Prefab("Boss");
        info.body.AddComponent<CircleCollider2D>();
        Enemy e = info.body.AddComponent<Enemy>();
        e.hpMax = 100; e.doNotDestroyIfDie = true;
        info.circuitGroup = new[] { Circuit("A", 20, 1), Circuit("B", 5, -2) };
        GameObject g = Stage.Inactive("BossBattle");
        g.AddComponent<PlayerOuterController>();
        BossBattleController c = g.AddComponent<BossBattleController>();
        c.bossInfo = info; c.bossBornPosition = new Vector2(0, 4);
        c.bgm = g.AddComponent<AudioSource>();
        c.circuitAppearEffect = Stage.Inactive("Appear");
        c.circuitNameText = Stage.NewText("Name"); c.circuitIntroText = Stage.NewText("Intro");
        c.circle = Stage.Child<Image>(g, "Circle");
        c.bossHpBar = Stage.Inactive("HpBar").AddComponent<Image>();
        c.endEffectFollowBoss = Host.Prefab("EndEffect");
        int circuits = 0, ends = 0;
        c.regisiterCircuitEvents.AddListener(() => circuits++);
        c.endEvents.AddListener(() => ends++);
        g.SetActive(true);
        Host.Run(1);
        Assert.Equal(0, circuits);

        c.CreateBoss(); c.PlayBossMusic();
        Host.Run(1);
        e = Boss.GetComponent<Enemy>();
        Assert.True(PlayerPrefs.HasKey("BossSeen") && c.bgm.isPlaying && e.invicible);
        At(0, 4);
        c.Begin();
        Assert.True(c.circuitAppearEffect.activeSelf && c.bossHpBar.gameObject.activeSelf);
        Player.current.DealDamage(100);
        Assert.Equal(1000, Player.current.hp);
        Host.Run(3.1f);
        At(1, 2);
        Hit(25);
        Assert.Equal(0.75f, c.bossHpBar.transform.localScale.x);
        Hit(1000);
        Assert.True(circuits == 1 && c.circuitNameText.text == "B" && e.hp == 100 && e.invicible);
        Host.Run(3.1f);
        At(-2, 2);
        Host.Run(2);
        Assert.Equal(2, circuits);
        Assert.Equal("EndEffect(Clone)", e.transform.GetChild(0).name);
        Host.Run(7.8f);
        Assert.Equal(0, ends);
        Host.Run(0.4f);
        Assert.True(ends == 1 && circuits == 2);
        NoErrors();
    }

    // A circuit body of T, filled by set, created as the circuit does after the last one, run some seconds.
    T Card<T>(float seconds, System.Action<T> set) where T : Component
    {
        if (body) body.SetActive(false);
        foreach (EnemyBullet b in EnemyBullet.GetAllEnemyBullets().ToArray()) Object.Destroy(b.gameObject);
        Host.Frame();
        Boss.transform.position = new Vector3(0, 4);
        T c = Host.Prefab(typeof(T).Name).AddComponent<T>();
        set(c);
        body = Object.Instantiate(c.gameObject);
        Host.Run(seconds);
        return body.GetComponent<T>();
    }

    GunSystem Gun(Component c)
    {
        return Stage.Gun(c.gameObject, bullet, 0, 0, 3);
    }

    // The last bullet flies from g at the player.
    static void Aimed(GunSystem g)
    {
        Vector2 v = EnemyBullet.GetAllEnemyBullets().Last().GetComponent<Rigidbody2D>().velocity;
        Assert.True(Vector2.Distance(v.normalized, (Player.current.transform.position - g.transform.position).normalized) < 0.01f);
    }

    [Fact]
    public void SpellCardsMoveTheBossAndFire()
    {
        BossBattleController.boss = new GameObject("Boss");
        Card<BlackCross>(1, c => { });
        Assert.InRange(Boss.transform.position.y, 1, 2);
        Card<CrossianBurnlight>(0.1f, c => c.bossRunner = Node(c, 2, 1));
        At(2, 1);
        Card<RoseWindow>(0.1f, c => c.gun = Node(c, -2, 1));
        At(-2, 1);
        CrossSpearEnemy cse = Card<CrossSpearEnemy>(2, c => { c.gun = Node(c, 0, 0); c.bossRunner = Node(c, 3, 0); });
        Assert.Equal(270, Mathf.RoundToInt(cse.gun.eulerAngles.z));
        At(3, 0);
        float[] cd = { 1, 0.5f, 0.2f };
        Assert.Equal(0.5f, Card<CrossianDawn>(0, c => { c.gunGroup = new[] { Gun(c) }; c.shootCdDifficultyForMainGun = cd; }).gunGroup[0].cd);
        Assert.Equal(0.5f, Card<MistyBlossom>(0.1f, c => { c.gunList = new[] { Gun(c) }; c.difficultyCd = cd; }).gunList[0].cd);

        EdlightPatio ep = Card<EdlightPatio>(0.3f, c =>
        {
            GameObject line = Stage.EnemyBulletPrefab();
            line.AddComponent<BoxCollider2D>(); line.AddComponent<DelayLine>().autoRelease = false;
            (c.lineGun = Host.Prefab("Line").AddComponent<GunSystem>()).bullet = line;
            (c.bulletGun = Host.Prefab("Gun").AddComponent<GunSystem>()).bullet = bullet;
            c.difficultyList = Split.Select(i => new EdlightPatio.DifficultyList { gunCount = i - 1, generateDelay = 0.5f, bulletCountPerGun = 3 }).ToArray();
        });
        DelayLine dl = ep.lineGroup[1];
        Assert.True(Shots == 8 && !dl.GetComponent<BoxCollider2D>().enabled);
        Host.Run(0.3f);
        Assert.True(dl.GetComponent<BoxCollider2D>().enabled);

        FeatherSwallow fs = Card<FeatherSwallow>(0.1f, c =>
        {
            (c.gun = Gun(c)).speed = 0;
            (c.follower = Host.Prefab("Follower")).AddComponent<Follow>().justPosition = true;
            c.bossRunner = Node(c, -3, 2);
        });
        At(-3, 2);
        fs.ShootWish();
        Host.Run(2);
        At(0, -1, EnemyBullet.GetAllEnemyBullets()[0]);

        FogGarden fg = Card<FogGarden>(1, c =>
        {
            (c.gun = Gun(c)).cd = 0.1f; c.gun.bullet = Stage.EnemyBulletPrefab();
            c.difficultyList = new[] { null, new FogGarden.Difficulty { generalGap = 1, bulletLastTime = 0.5f }, null };
        });
        Assert.InRange(Shots, 4, 6);
        Aimed(fg.gun);
        Host.Run(1.2f);
        Assert.Equal(0, Shots);

        GratingSword gs = Card<GratingSword>(0.55f, c =>
        {
            for (int i = 0; i < 2; i++) c.swordBodyGroup.Add(Stage.Inactive("Sword", c.transform).AddComponent<AutoAnimationSimple>());
            c.swordBodyGroup[0].xPosition = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 10));
            c.gunGroup = c.swordBodyGroup.Select(Gun).ToArray();
            c.movementCdGroup = new[] { 0.5f }; c.shootDelayGroupDifficulty = cd; c.gunRemoveDifficulty = new[] { 0, 1, 1 };
        });
        Transform sword = gs.swordBodyGroup[0].transform;
        float x = sword.position.x;
        Host.Run(0.5f);
        Assert.True(x > 0.4f && x == sword.position.x && Shots == 1);
        Host.Run(0.2f);
        Assert.True(sword.position.x > x);

        MorningLightSpear mls = Card<MorningLightSpear>(0.6f, c =>
        {
            c.chargeEffect = c.pauseBulletEffect = Stage.Inactive("Effect", c.transform);
            c.chargeTime = c.pauseBulletDelay = c.splitDelay = 0.5f;
            c.gun = Gun(c); c.auxGunGroup = new[] { Gun(c) };
            c.difficultyBulletGroup = new[] { null, bullet, null };
        });
        Assert.True(mls.chargeEffect.activeSelf && Shots == 2);
        Aimed(mls.auxGunGroup[0]);

        MorningLightSpear1 m1 = Card<MorningLightSpear1>(0.1f, c => { c.hintTransform = Node(c, 0, 0); c.spearGun = Gun(c); });
        m1.spearGun.transform.position = new Vector3(3, 2);
        Host.Frame();
        At(3, 2);
        m1.AimAtPlayer(); m1.GunShoot();
        Aimed(m1.spearGun);

        TheHighestCourt hc = Card<TheHighestCourt>(0.1f, c => { c.aimer = Node(c, 5, 5); c.spearGun = Gun(c); c.bossRunner = Node(c, 1, 3); });
        At(1, 3);
        hc.SetAiming(true);
        hc.spearGun.transform.position = new Vector3(3, 2);
        Host.Frame();
        At(3, 2, hc.aimer);
        hc.spearGun.ShootWithoutReturn();
        Aimed(hc.spearGun);

        Card<SkyFlame>(0.5f, c =>
        {
            c.coverEffect = Stage.Inactive("Cover", c.transform);
            c.bullet = c.bulletBomber = bullet;
            c.effectX = Host.Prefab("EffectX");
            c.bomberCountOnce = c.bulletYCount = 1; c.bulletXCount = 2; c.bulletEmitTime = 0.5f;
            c.bossRunner = Node(c, -1, 3);
        });
        At(-1, 3);
        EnemyBullet[] flames = body.GetComponentsInChildren<EnemyBullet>();
        Assert.Equal(6, flames.Length);
        Host.Run(0.35f);
        Assert.Equal(0.5f, flames[5].GetComponent<Rigidbody2D>().velocity.magnitude, 3);

        SunlightBurner sb = Card<SunlightBurner>(0.1f, c =>
        {
            c.gameObject.AddComponent<Rigidbody2D>();
            c.bumpEffect = Host.Prefab("Bump"); c.startDelay = 0.2f;
            c.difficultySplitCount = Split; c.splitGun = Gun(c);
        });
        Host.Run(1.1f);
        Assert.True(Shots == 3 && BorderManager.current.mapBorder.IsInBorder(sb.gameObject));

        AThousandSuns ts = Card<AThousandSuns>(0.1f, c =>
        {
            c.creator = Node(c, 4, 0).gameObject;
            c.circle = Stage.Inactive("Circle", c.transform);
            (c.sun = Host.Prefab("Sun")).AddComponent<Rigidbody2D>();
            ThousandSuns s = c.sun.AddComponent<ThousandSuns>();
            s.difficultySplitCount = Split; s.splitGun = Gun(s);
        });
        ts.MoveBoss(); ts.CreateSun(); ts.ActivateCircle();
        Host.Run(3.1f);
        Assert.Equal(0, Shots);
        At(4, 0);
        Host.Run(1);
        Assert.True(!body.GetComponentInChildren<ThousandSuns>() && Shots == 3);
        body.SetActive(false);
        Host.Frame();
        Assert.Null(Boss.GetComponent<Follow>());
        NoErrors();
    }
}
