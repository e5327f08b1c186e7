using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : HostTest
{
    static GameObject boss { get { return BossBattleController.boss; } }

    static Transform Node(Component parent, float x, float y)
    {
        Transform t = new GameObject("Node").transform;
        t.SetParent(parent.transform, false);
        t.localPosition = new Vector3(x, y);
        return t;
    }

    static CircuitInfo Circuit(string name, float lastTime, float x)
    {
        CircuitInfo c = ScriptableObject.CreateInstance<CircuitInfo>();
        c.circuitName = name;
        c.introduction = name + "!";
        c.lastTime = lastTime;
        c.body = Host.Prefab(name);
        c.body.AddComponent<Apocalypse>().bossRunner = Node(c.body.transform, x, 2);
        return c;
    }

    static void Hit(float damage)
    {
        Object.Instantiate(Stage.PlayerBulletPrefab("Shot", 0.2f, damage), boss.transform.position, Quaternion.identity);
        Host.Frame();
    }

    [Fact]
    public void BossBattleGoesOnByDefeatAndTimeOutThenEnds()
    {
        Stage.Camera();
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
        info.unlocker = "BossSeen";
        info.body = Host.Prefab("Boss");
        info.body.AddComponent<CircleCollider2D>().radius = 0.5f;
        info.body.AddComponent<Enemy>().hpMax = 100;
        info.body.GetComponent<Enemy>().doNotDestroyIfDie = true;
        info.circuitGroup = new[] { Circuit("A", 20, 1), Circuit("B", 5, -2) };
        GameObject g = Stage.Inactive("BossBattle");
        g.AddComponent<PlayerOuterController>();
        BossBattleController c = g.AddComponent<BossBattleController>();
        c.bossInfo = info;
        c.bossBornPosition = new Vector2(0, 4);
        c.bgm = g.AddComponent<AudioSource>();
        c.circuitAppearEffect = Stage.Inactive("Appear");
        c.circuitNameText = Stage.NewText("Name");
        c.circuitIntroText = Stage.NewText("Intro");
        c.circle = new GameObject("Circle").AddComponent<Image>();
        c.bossHpBar = Stage.Inactive("HpBar").AddComponent<Image>();
        c.endEffectFollowBoss = Host.Prefab("EndEffect");
        int circuitEvents = 0, ends = 0;
        c.regisiterCircuitEvents.AddListener(() => circuitEvents++);
        c.endEvents.AddListener(() => ends++);
        g.SetActive(true);
        Host.Run(1);
        Assert.Equal(0, circuitEvents);

        c.CreateBoss();
        c.PlayBossMusic();
        Assert.True(PlayerPrefs.HasKey("BossSeen") && c.bgm.isPlaying);
        Assert.Equal(new Vector3(0, 4), boss.transform.position);
        Host.Run(1);
        Assert.True(boss.GetComponent<Enemy>().invicible);
        c.Begin();
        Assert.Equal("A", c.circuitNameText.text);
        Assert.Equal("A!", c.circuitIntroText.text);
        Assert.True(c.circuitAppearEffect.activeSelf && c.bossHpBar.gameObject.activeSelf);
        Player.current.DealDamage(100);
        Assert.Equal(1000, Player.current.hp);
        Host.Run(3.1f);
        Assert.Equal(new Vector3(1, 2), boss.transform.position);
        Hit(25);
        Assert.Equal(0.75f, c.bossHpBar.transform.localScale.x);
        Hit(1000);
        Assert.Equal(1, circuitEvents);
        Assert.Equal("B", c.circuitNameText.text);
        Assert.Equal(100, boss.GetComponent<Enemy>().hp);
        Assert.True(boss.GetComponent<Enemy>().invicible);
        Host.Run(3.1f);
        Assert.Equal(new Vector3(-2, 2), boss.transform.position);

        Host.Run(2);
        Assert.Equal(2, circuitEvents);
        Assert.Equal("EndEffect(Clone)", boss.transform.GetChild(0).name);
        Host.Run(7.8f);
        Assert.Equal(0, ends);
        Host.Run(0.4f);
        Assert.Equal(1, ends);
        Assert.Equal(2, circuitEvents);
        NoErrors();
    }

    GameObject body, bullet = Stage.EnemyBulletPrefab();
    static int Shots { get { return EnemyBullet.GetAllEnemyBullets().Count; } }

    static void At(float x, float y, Transform t = null)
    {
        Assert.True(Vector2.Distance((t ?? boss.transform).position, new Vector3(x, y)) < 0.05f, "at " + (t ?? boss.transform).position.x + "," + (t ?? boss.transform).position.y);
    }

    // A circuit's body holding T, filled by set, created as the circuit creates it (the last one deactivated, its bullets cleared), run for some seconds.
    T Card<T>(float seconds, System.Action<T> set) where T : Component
    {
        if (body) body.SetActive(false);
        foreach (EnemyBullet b in EnemyBullet.GetAllEnemyBullets().ToArray()) Object.Destroy(b.gameObject);
        Host.Frame();
        boss.transform.position = new Vector3(0, 4);
        T c = Host.Prefab(typeof(T).Name).AddComponent<T>();
        set(c);
        body = Object.Instantiate(c.gameObject);
        Host.Run(seconds);
        return body.GetComponent<T>();
    }

    GunSystem Gun(Component c, float x = 0, GameObject b = null)
    {
        GunSystem g = Stage.Gun(c.gameObject, b ?? bullet, 0, 0, 3);
        g.transform.localPosition = new Vector3(x, 0);
        return g;
    }

    static void Aimed(GunSystem g)
    {
        Vector2 v = EnemyBullet.GetAllEnemyBullets().Last().GetComponent<Rigidbody2D>().velocity;
        Assert.True(Vector2.Distance(v.normalized, (Player.current.transform.position - g.transform.position).normalized) < 0.01f);
    }

    [Fact]
    public void SpellCardsMoveTheBossAndFire()
    {
        Stage.Camera();
        Stage.Border();
        Stage.Battle(Stage.Ixya());
        BossBattleController.boss = new GameObject("Boss");

        Card<BlackCross>(1, c => { });
        Assert.InRange(boss.transform.position.y, 1, 2);
        Card<CrossianBurnlight>(0.1f, c => c.bossRunner = Node(c, 2, 1));
        At(2, 1);
        Card<RoseWindow>(0.1f, c => c.gun = Node(c, -2, 1));
        At(-2, 1);
        CrossSpearEnemy cse = Card<CrossSpearEnemy>(2, c => { c.gun = Node(c, 0, 0); c.bossRunner = Node(c, 3, 0); });
        At(3, 0);
        Assert.Equal(270, Mathf.RoundToInt(cse.gun.eulerAngles.z));
        CrossianDawn cd = Card<CrossianDawn>(0.1f, c => { c.gunGroup = new[] { Gun(c) }; c.shootCdDifficultyForMainGun = new[] { 1, 0.5f, 0.2f }; });
        Assert.Equal(0.5f, cd.gunGroup[0].cd);
        MistyBlossom mb = Card<MistyBlossom>(0.1f, c => { c.gunList = new[] { Gun(c), Gun(c) }; c.difficultyCd = new[] { 1, 0.5f, 0.2f }; });
        Assert.Equal(0.5f, mb.gunList[1].cd);

        EdlightPatio ep = Card<EdlightPatio>(0.5f, c =>
        {
            GameObject line = Stage.EnemyBulletPrefab();
            line.AddComponent<BoxCollider2D>();
            line.AddComponent<DelayLine>().autoRelease = false;
            line.GetComponent<AutoAnimationSimple>().enabled = false;
            line.GetComponent<EnemyBullet>().lastTime = 0;
            c.lineGun = Host.Prefab("LineGun").AddComponent<GunSystem>();
            c.lineGun.bullet = line;
            c.bulletGun = Host.Prefab("BulletGun").AddComponent<GunSystem>();
            c.bulletGun.bullet = bullet;
            c.difficultyList = new EdlightPatio.DifficultyList[3];
            for (int i = 0; i < 3; i++) c.difficultyList[i] = new EdlightPatio.DifficultyList { generalGap = 0.1f, gunCount = i * 2, generateDelay = 0.5f, playerZoneRadius = 2, playerZoneRadiusB = 1, bulletCountPerGun = 3, bulletSpeed = 2, bulletArc = 30 };
        });
        DelayLine dl = ep.lineGroup[0];
        Assert.Equal(2, ep.lineGroup.Count);
        Assert.Equal(8, Shots);
        Assert.False(dl.GetComponent<BoxCollider2D>().enabled);
        Host.Run(0.3f);
        Assert.True(dl.GetComponent<BoxCollider2D>().enabled);
        Host.Run(0.3f);
        Assert.False(dl);
        dl = ep.lineGroup[0];

        FeatherSwallow fs = Card<FeatherSwallow>(0.1f, c =>
        {
            c.gun = Gun(c);
            c.gun.speed = 0;
            c.follower = Host.Prefab("Follower");
            c.follower.AddComponent<Follow>().justPosition = true;
            c.bossRunner = Node(c, -3, 2);
        });
        Assert.False(dl);
        At(-3, 2);
        fs.ShootWish();
        Host.Run(2);
        GameObject feather = EnemyBullet.GetAllEnemyBullets()[0].gameObject;
        At(0, -1, feather.transform);
        Assert.Equal("Follower(Clone)", feather.transform.parent.name);

        GameObject fog = Stage.EnemyBulletPrefab();
        FogGarden fg = Card<FogGarden>(1, c =>
        {
            c.gun = Gun(c, 0, fog);
            c.gun.cd = 0.1f;
            c.difficultyList = new[] { new FogGarden.Difficulty(), new FogGarden.Difficulty { generalGap = 1, bulletLastTime = 0.5f }, new FogGarden.Difficulty() };
        });
        Assert.Equal(0.5f, fog.GetComponent<EnemyBullet>().lastTime);
        Assert.InRange(Shots, 4, 6);
        Aimed(fg.gun);
        Host.Run(1.2f);
        Assert.Equal(0, Shots);
        Host.Run(0.6f);
        Assert.NotEqual(0, Shots);
        GratingSword gs = Card<GratingSword>(0.55f, c =>
        {
            c.gunGroup = new GunSystem[3];
            for (int i = 0; i < 3; i++)
            {
                AutoAnimationSimple a = Stage.Inactive("Sword", c.transform).AddComponent<AutoAnimationSimple>();
                a.xPosition = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 10));
                c.swordBodyGroup.Add(a);
                c.gunGroup[i] = Gun(a);
            }
            c.movementCdGroup = new[] { 0.5f, 0.5f, 0.5f };
            c.shootDelayGroupDifficulty = new[] { 0.3f, 0.2f, 0.1f };
            c.gunRemoveDifficulty = new[] { 0, 1, 2 };
        });
        Transform sword = gs.swordBodyGroup[1].transform;
        float x = sword.position.x;
        Assert.True(x > 0.4f && !body.transform.GetChild(2).gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.Equal(x, sword.position.x);
        Assert.Equal(2, Shots);
        Host.Run(0.2f);
        Assert.True(sword.position.x > x);

        MorningLightSpear mls = Card<MorningLightSpear>(0.4f, c =>
        {
            c.chargeEffect = Stage.Inactive("Charge", c.transform);
            c.pauseBulletEffect = Stage.Inactive("Pause", c.transform);
            c.chargeTime = c.pauseBulletDelay = c.splitDelay = 0.5f;
            c.generalCd = 5;
            c.gun = Gun(c);
            c.auxGunGroup = new[] { Gun(c), Gun(c) };
            c.difficultyBulletGroup = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject sp = c.difficultyBulletGroup[i] = Host.Prefab("Spear" + i);
                for (int j = 0; j < 4; j++) Stage.Inactive("Part", sp.transform).AddComponent<EnemyBullet>().gameObject.SetActive(j % 2 == 0);
                sp.AddComponent<Rigidbody2D>();
            }
        });
        Assert.True(mls.chargeEffect.activeSelf);
        Assert.Equal(0, Shots);
        Host.Run(0.2f);
        Assert.Equal(4, Shots);
        Transform spear = EnemyBullet.GetAllEnemyBullets()[0].transform.parent;
        Aimed(mls.auxGunGroup[1]);
        Host.Run(0.5f);
        Assert.True(mls.pauseBulletEffect.activeSelf);
        Random.InitState(0);
        Host.Run(0.5f);
        Assert.Equal("Spear1(Clone)", spear.name);
        Assert.Equal(new[] { false, true, true, true }, spear.GetComponentsInChildren<EnemyBullet>(true).Select(b => b.gameObject.activeSelf));
        MorningLightSpear1 m1 = Card<MorningLightSpear1>(0.1f, c => { c.hintTransform = Node(c, 0, 0); c.spearGun = Gun(c); });
        Assert.Equal(m1.spearGun.transform, m1.hintTransform.parent);
        At(0, 4, m1.spearGun.transform);
        m1.spearGun.transform.position = new Vector3(3, 2);
        Host.Frame();
        At(3, 2);
        m1.AimAtPlayer();
        m1.GunShoot();
        Aimed(m1.spearGun);

        TheHighestCourt hc = Card<TheHighestCourt>(0.1f, c => { c.aimer = Node(c, 5, 5); c.spearGun = Gun(c, 2); c.bossRunner = Node(c, 1, 3); c.spearGun.cd = 1; });
        At(1, 3);
        At(2, 0, hc.aimer);
        hc.SetAiming(true);
        Host.Frame();
        hc.spearGun.ShootWithoutReturn();
        Aimed(hc.spearGun);

        SkyFlame sf = Card<SkyFlame>(0.5f, c =>
        {
            c.coverEffect = Stage.Inactive("Cover", c.transform);
            c.bullet = bullet;
            c.bulletBomber = Stage.EnemyBulletPrefab();
            c.bulletBomber.name = "Bomber";
            c.effectX = Host.Prefab("EffectX");
            c.bomberCountOnce = 2;
            c.bulletXCount = 2;
            c.bulletYCount = 1;
            c.bulletSpeed = 1;
            c.bulletEmitTime = 0.5f;
            c.bossRunner = Node(c, -1, 3);
        });
        At(-1, 3);
        EnemyBullet[] flames = body.GetComponentsInChildren<EnemyBullet>();
        Assert.Equal(6, flames.Length);
        Assert.Contains(flames, b => b.name == "Bomber(Clone)");
        Assert.True(sf.coverEffect.activeSelf);
        Host.Run(0.35f);
        Assert.All(flames, b => Assert.Equal(1, b.GetComponent<Rigidbody2D>().velocity.magnitude, 3));

        SunlightBurner sb = Card<SunlightBurner>(0.1f, c =>
        {
            c.gameObject.AddComponent<Rigidbody2D>();
            c.bumpEffect = Host.Prefab("Bump");
            c.startDelay = 0.2f;
            c.startSpeed = 20;
            c.turningAngleRandomRange = 0;
            c.difficultySplitCount = new[] { 1, 3, 5 };
            c.splitGun = Gun(c);
        });
        Assert.Equal(0, Shots);
        Host.Run(0.7f);
        Assert.Equal(3, Shots);
        Assert.True(BorderManager.current.mapBorder.IsInBorder(sb.gameObject));
        Assert.Equal(20, sb.GetComponent<Rigidbody2D>().velocity.magnitude, 3);

        AThousandSuns ts = Card<AThousandSuns>(0.1f, c =>
        {
            c.creator = Node(c, 4, 0).gameObject;
            c.circle = Stage.Inactive("Circle", c.transform);
            c.sun = Host.Prefab("Sun");
            c.sun.AddComponent<Rigidbody2D>();
            ThousandSuns s = c.sun.AddComponent<ThousandSuns>();
            s.chargeTime = 0.3f;
            s.difficultySplitCount = new[] { 1, 3, 5 };
            s.splitGun = Gun(s);
        });
        ts.MoveBoss();
        ts.CreateSun();
        ts.ActivateCircle();
        Rigidbody2D sun = body.GetComponentInChildren<ThousandSuns>().GetComponent<Rigidbody2D>();
        Host.Run(0.4f);
        Assert.True(Vector2.Distance(sun.velocity, new Vector2(-8, -6)) < 0.01f);
        Assert.Equal(0, Shots);
        Host.Run(1.6f);
        Assert.False(sun);
        Assert.Equal(3, Shots);
        At(4, 0);
        Assert.True(ts.circle.activeSelf);
        body.SetActive(false);
        Host.Frame();
        Assert.Null(boss.GetComponent<Follow>());
        NoErrors();
    }
}
