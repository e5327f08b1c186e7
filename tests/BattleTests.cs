using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Counts the live copies made of a prefab that holds it.</summary>
public class Seen : MonoBehaviour
{
    public static List<GameObject> all = new List<GameObject>();
    static List<string> names = new List<string>();
    void OnEnable() { all.Add(gameObject); names.Add(name); }
    public static void Clear() { all.Clear(); names.Clear(); }
    public static int Count(string name) { return names.Count(n => n.StartsWith(name)); }
}

public class BattleTests : HostTest
{
    public BattleTests() { global::Seen.Clear(); }

    static GameObject Seen(GameObject prefab) { prefab.AddComponent<Seen>(); return prefab; }

    static GameObject Bullet(string name, float damage = 20) { return Seen(Stage.PlayerBulletPrefab(name, 0.1f, damage)); }

    static BattleController Build(CharacterInfo selected = null)
    {
        Stage.Camera();
        Stage.Border();
        CharacterSelection.currentSelectedCharacterInfo = selected;
        CharacterInfo ixya = Stage.Ixya();
        Seen(ixya.body.GetComponent<Ixya>().bomb);
        return Stage.Battle(ixya);
    }

    static GameObject Body(string name)
    {
        GameObject b = Host.Prefab(name);
        b.tag = "Player";
        b.AddComponent<CircleCollider2D>().radius = 0.2f;
        b.GetComponent<CircleCollider2D>().isTrigger = true;
        b.AddComponent<Rigidbody2D>();
        b.AddComponent<Player>();
        return b;
    }

    static CharacterInfo Info(GameObject body)
    {
        CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
        info.body = body;
        return info;
    }

    static CharacterInfo Ode()
    {
        GameObject body = Body("Ode");
        GameObject special = Stage.Inactive("Special", body.transform);
        TimeLine t = special.AddComponent<TimeLine>();
        t.list.Add(new TimeLine.TimePoint { time = 0.1f, point = Bullet("OdeStrike"), type = TimeLine.TimePoint.Type.create });
        t.deactivateSelfIfEnd = true;
        GameObject attack = Stage.Inactive("Attack", body.transform);
        new GameObject("Hint").transform.SetParent(body.transform);
        Ode o = body.AddComponent<Ode>();
        o.spearGun = Stage.Gun(body, Bullet("Spear"), 90, 0.2f, 10);
        o.specialTimeLine = t;
        o.attackObject = attack;
        o.cdCompleteHint = body.transform.GetChild(2).gameObject;
        o.dashInvicibleCd = 1;
        return Info(body);
    }

    static CharacterInfo Lamentina()
    {
        GameObject body = Body("Lamentina");
        GameObject ghost = Bullet("Ghost", 1);
        ghost.AddComponent<GhostBullet>();
        Lamentina l = body.AddComponent<Lamentina>();
        l.pinGun = Stage.Gun(body, Bullet("Pin"), 90, 0.1f, 10);
        l.ghostGun = Stage.Gun(body, ghost, 90, 0.1f, 3);
        l.invicibleTime = 1;
        return Info(body);
    }

    static void Press(string button)
    {
        Input.SetButton(button, true);
        Host.Frame();
        Input.SetButton(button, false);
        Host.Frame();
    }

    static Enemy NewEnemy(Vector2 at, float hpMax = 50)
    {
        GameObject g = Stage.Inactive("Enemy");
        g.transform.position = at;
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        Enemy e = g.AddComponent<Enemy>();
        e.hpMax = hpMax;
        g.SetActive(true);
        return e;
    }

    static GameObject At(GameObject prefab, Vector2 at) { return Object.Instantiate(prefab, at, Quaternion.identity); }

    [Fact]
    public void StageCreatesTheSelectedCharacterScoresGivesBonusesShowsTheBoardAndReloads()
    {
        BattleController b = Build(Ode());
        Player p = Player.current;
        Assert.True(p.GetComponent<Ode>() && (Vector2)p.transform.position == new Vector2(0, -3));
        p.DealDamage(100);
        Assert.Equal(0.9f, b.hpBar.transform.localScale.x, 3);
        b.scorePerBomb = 1000;
        b.chanceBonusScore = 2000;
        b.triggerScore = 1500;
        for (int i = 0; i < 20; i++) b.UpdateCombo();
        b.AddScore(1000);
        Assert.Equal("Score : 1100", b.scoreText.text);
        Assert.Equal("Special : 4", b.specialText.text);
        Assert.False(b.wrathOfAngelTimeLine.gameObject.activeSelf);
        b.AddScore(1000);
        Assert.Equal("Special : 5", b.specialText.text);
        Assert.Equal("Chance : 3", b.chanceText.text);
        b.SetTimer(true);
        Host.Run(2.1f);
        Assert.Equal(1, global::Seen.Count("IxyaBomb"));
        Assert.False(b.wrathOfAngelTimeLine.gameObject.activeSelf);
        GlobalSettings.noDamageBetweenBullet = true;
        b.RegisterAndShowScoreBoard();
        Assert.True(b.scoreBoardCanvas.activeSelf);
        string[] board = { b.boardScoreText.text, b.cleatTimeText.text, b.maxComboText.text, b.hurtTimeText.text, b.leftChanceText.text, b.modeText.text };
        Assert.Equal(new[] { "Score : 2200", "Clear Time : 2s", "Max Combo : 20", "Hurt : 1", "Left Chance : 3", "NDBB " }, board);
        string loaded = null;
        SceneManager.sceneLoaded += (s, m) => loaded = s.name;
        b.ReloadScene(0.5f);
        Host.Run(0.4f);
        Assert.Null(loaded);
        Host.Run(0.2f);
        Assert.Equal("Stage", loaded);
        Assert.False(b);
        Assert.Equal(2200, PlayerPrefs.GetInt("TotalScore"));
        NoErrors();
    }

    [Fact]
    public void IxyaIsTheDefaultShootsAndBombs()
    {
        Build();
        Player p = Player.current;
        Assert.Equal("Ixya", CharacterSelection.currentSelectedCharacterInfo.characterName);
        Input.SetButton("Fire1", true);
        Input.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Assert.True(p.transform.position.x > 2);
        Press("Fire2");
        Assert.Equal(2, p.bomb);
        Assert.Equal(1, global::Seen.Count("IxyaBomb"));
        p.DealDamage(100);
        Assert.Equal(1000, p.hp);
        p.bomb = 0;
        Press("Fire2");
        Assert.Equal(1, global::Seen.Count("IxyaBomb"));
        NoErrors();
    }

    [Fact]
    public void OdeThrowsSpearsDashesAndBeginsItsTimeLine()
    {
        Build(Ode());
        Player p = Player.current;
        GameObject attack = p.GetComponent<Ode>().attackObject;
        Input.SetButton("Fire1", true);
        Host.Run(1);
        Assert.InRange(global::Seen.Count("Spear"), 5, 6);
        Input.SetButton("Jump", true);
        Host.Run(0.3f);
        Assert.True(attack.activeSelf);
        Assert.False(p.GetComponent<Ode>().cdCompleteHint.activeSelf);
        p.DealDamage(100);
        Input.SetButton("Jump", false);
        Host.Frame();
        Assert.False(attack.activeSelf);
        Press("Jump");
        Assert.False(attack.activeSelf);
        Host.Run(1);
        Assert.True(p.GetComponent<Ode>().cdCompleteHint.activeSelf);
        Assert.Equal(1000, p.hp);
        Press("Fire2");
        Host.Run(0.2f);
        Assert.Equal(2, p.bomb);
        Assert.Equal(1, global::Seen.Count("OdeStrike"));
        p.bomb = 0;
        Press("Fire2");
        Host.Run(0.2f);
        Assert.Equal(1, global::Seen.Count("OdeStrike"));
        NoErrors();
    }

    [Fact]
    public void LamentinaPinsAndItsGhostsHomeOnEnemiesOrTheirBullets()
    {
        Build(Lamentina());
        Player p = Player.current;
        Input.SetButton("Fire1", true);
        Host.Run(0.5f);
        Assert.Equal(5, global::Seen.Count("Pin"));
        Assert.Equal(0, global::Seen.Count("Ghost"));
        Input.SetButton("Fire1", false);
        Enemy e = NewEnemy(new Vector2(6, -3), 1e6f);
        GameObject eb = At(Stage.EnemyBulletPrefab(), new Vector2(-6, -3));
        eb.GetComponent<EnemyBullet>().hp = 1e6f;
        Press("Fire2");
        Host.Run(0.5f);
        Press("Fire2");
        p.DealDamage(100);
        Assert.Equal(1000, p.hp);
        Assert.Equal(1, p.bomb);
        Host.Run(0.7f);
        Assert.True(global::Seen.Count("Ghost") >= 12);
        float[] heading = global::Seen.all.Where(g => g && g.name.StartsWith("Ghost")).Select(g => Mathf.Sign(g.GetComponent<Rigidbody2D>().velocity.x)).ToArray();
        Assert.Contains(1f, heading);
        Assert.Contains(-1f, heading);
        Host.Run(0.5f);
        int ghosts = global::Seen.Count("Ghost");
        Host.Run(0.3f);
        Assert.Equal(ghosts, global::Seen.Count("Ghost"));
        p.bomb = 0;
        Press("Fire2");
        Host.Run(0.2f);
        Assert.Equal(ghosts, global::Seen.Count("Ghost"));
        NoErrors();
    }

    static GameObject Hit(GameObject prefab, Component target)
    {
        GameObject g = At(prefab, target.transform.position);
        Host.Frame();
        return g;
    }

    [Fact]
    public void PlayerBulletsHurtEnemiesAndTheirBulletsThatDieWithTheirDues()
    {
        BattleController b = Build();
        Enemy e = NewEnemy(new Vector2(0, 2));
        e.dieEffect = Seen(Host.Prefab("Boom"));
        e.dieItem = Seen(Host.Prefab("Item"));
        e.dieItemCount = 3;
        GameObject shot = Bullet("Shot", 30);
        Assert.False(Hit(shot, e));
        Assert.Equal(20, e.hp);
        e.invicible = true;
        Assert.True(Hit(shot, e));
        Assert.Equal(20, e.hp);
        e.invicible = false;
        Assert.Contains(e, Enemy.GetAllEnemy());
        Hit(shot, e);
        Assert.False(e);
        Assert.Empty(Enemy.GetAllEnemy());
        Assert.Equal(new[] { 1, 3 }, new[] { global::Seen.Count("Boom"), global::Seen.Count("Item") });
        Assert.Equal("Combo 1", b.comboCountText.text);
        GameObject eb = Stage.EnemyBulletPrefab();
        EnemyBullet hit = At(eb, new Vector2(3, 2)).GetComponent<EnemyBullet>();
        Assert.False(Hit(shot, hit));
        Assert.False(hit);
        Assert.Equal(120, b.GetScore());
        GlobalSettings.noDamageBetweenBullet = true;
        hit = At(eb, new Vector2(3, 2)).GetComponent<EnemyBullet>();
        Assert.True(Hit(shot, hit) && hit);
        NewEnemy(new Vector2(12, 0));
        Host.Frame();
        Assert.Empty(Enemy.GetAllEnemy());
        NoErrors();
    }

    [Fact]
    public void ShootersSetTheirGunsPerDifficultyAndAimShootersAimAtThePlayer()
    {
        Build();
        GameManager.currentDifficulty = 3;
        GameObject eb = Stage.EnemyBulletPrefab();
        Shooter s = Stage.Shooter(new Vector2(-3, 3), eb);
        GameObject g = Stage.Inactive("Aim");
        g.transform.position = new Vector2(3, 1);
        AimShooter a = g.AddComponent<AimShooter>();
        a.gunList = new[] { Stage.Gun(g, eb, 0, 1, 1) };
        a.difficultyArray = new[] { new AimShooter.GunData(), new AimShooter.GunData(), new AimShooter.GunData { bullet = Seen(Stage.EnemyBulletPrefab()), speed = 5 } };
        g.SetActive(true);
        Host.Frame();
        Assert.Equal(new[] { 4f, 1f }, new[] { s.gunList[0].onceShotCount, s.gunList[0].cd });
        Assert.Equal(5, EnemyBullet.GetAllEnemyBullets().Count);
        Assert.Equal(-1, a.transform.localScale.x);
        Vector2 v = global::Seen.all[0].GetComponent<Rigidbody2D>().velocity;
        Assert.True((v - new Vector2(-3, -4)).magnitude < 0.01f);
        NoErrors();
    }

    [Fact]
    public void TrackersChaseAfterTheirDelayAndBombersSplitWhenTheirBodyIsGone()
    {
        BattleController b = Build();
        GameObject g = Stage.Inactive("Tracker");
        g.transform.position = new Vector2(0, 3);
        GameObject body = Stage.Inactive("Body", g.transform);
        GunSystem gun = Stage.Gun(g, Stage.EnemyBulletPrefab(), 0, 1, 2);
        gun.onceShotCount = 6;
        gun.shootingArc = 360;
        gun.gameObject.AddComponent<SplitBullet>().gun = gun;
        Tracker t = g.AddComponent<Tracker>();
        t.difficultyArray = new[] { new Tracker.Difficulty(), new Tracker.Difficulty { force = 10 }, new Tracker.Difficulty() };
        t.actionDelay = 0.5f;
        t.damageBody = body;
        t.bomber = true;
        g.SetActive(true);
        Host.Run(0.4f);
        Assert.Equal(3, g.transform.position.y);
        Host.Run(0.6f);
        Assert.InRange(g.transform.position.y, 0, 2.5f);
        Assert.Equal(0, g.transform.position.x, 3);
        Object.Destroy(body);
        Host.Frame();
        Host.Frame();
        Assert.False(t);
        Assert.Equal(6, EnemyBullet.GetAllEnemyBullets().Count);
        Assert.Equal(100, b.GetScore());
        NoErrors();
    }

    [Fact]
    public void ReflectorsDelayLinesDividedCollidersAndTheOuterController()
    {
        Build();
        Player p = Player.current;
        Enemy e = NewEnemy(new Vector2(0, 2), 1000);
        e.gameObject.AddComponent<BulletReflect>().gunList.Add(Stage.Gun(e.gameObject, Stage.EnemyBulletPrefab(), -90, 0, 0));
        Hit(Bullet("Shot"), e);
        Assert.Single(EnemyBullet.GetAllEnemyBullets());

        GameObject dl = Host.Prefab("DelayLine");
        dl.AddComponent<BoxCollider2D>().isTrigger = true;
        DelayLine d = dl.AddComponent<DelayLine>();
        dl.GetComponent<AutoAnimationSimple>().enabled = false;
        dl.GetComponent<EnemyBullet>().destroyWhenHitPlayer = false;
        d.effect = Stage.Inactive("Fx", dl.transform);
        d = At(dl, p.transform.position).GetComponent<DelayLine>();
        Host.Run(0.5f);
        Assert.Equal(1000, p.hp);
        Host.Run(0.6f);
        Assert.Equal(800, p.hp);
        Assert.True(d.GetComponent<AutoAnimationSimple>().enabled && d.effect.activeSelf && d.effect.transform.parent == null);
        Host.Run(0.3f);
        Assert.False(d);
        Assert.Equal(800, p.hp);

        GameObject outer = Stage.Inactive("Outer");
        outer.transform.position = new Vector2(5, -3);
        outer.AddComponent<CircleCollider2D>();
        outer.AddComponent<DividedCollider>().colliderInfoTarget = p.gameObject;
        outer.SetActive(true);
        At(Stage.EnemyBulletPrefab(), outer.transform.position);
        Host.Frame();
        Assert.Equal(600, p.hp);

        PlayerOuterController c = outer.AddComponent<PlayerOuterController>();
        c.SetPlayerMovable(false);
        Input.SetAxis("Horizontal", 1);
        Host.Run(0.2f);
        Assert.Equal(0, p.transform.position.x);
        c.SetPlayerMovable(true);
        Host.Run(0.2f);
        Assert.True(p.transform.position.x > 1);
        c.SetPlayerInvicible(1);
        p.DealDamage(100);
        Assert.Equal(600, p.hp);
        NoErrors();
    }

    [Fact]
    public void GunsFollowTheDifficultyAndTheirCurves()
    {
        GameManager.currentDifficulty = 3;
        GameObject g = Stage.Inactive("Gun");
        GunSystem gun = g.AddComponent<GunSystem>();
        GunDifficultyAdjustor d = g.AddComponent<GunDifficultyAdjustor>();
        d.cdGroup = new[] { 3f, 2f, 1f };
        d.onceShotCountGroup = new[] { 5 };
        d.speedGroup = new[] { 1f, 2f, 4f };
        g.SetActive(true);
        Assert.Equal(new[] { 1f, 1f, 4f }, new[] { gun.cd, gun.onceShotCount, gun.speed });

        g = Stage.Inactive("Advance");
        gun = g.AddComponent<GunSystem>();
        gun.autoShoot = true;
        AdvanceGunAdjuster a = g.AddComponent<AdvanceGunAdjuster>();
        a.cdCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0.1f));
        a.angleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 180));
        a.bulletList = new[] { gun.bullet = Bullet("Red"), Bullet("Blue") };
        a.randomBullet = true;
        a.bulletChangeGap = 0.1f;
        g.SetActive(true);
        Host.Run(0.5f);
        Assert.Equal(0.3f, gun.cd, 2);
        Assert.Equal(45, gun.shootingAngle, 1);
        Host.Run(1);
        Assert.Equal(0.1f, gun.cd, 3);
        Assert.True(global::Seen.Count("Red") > 2 && global::Seen.Count("Blue") > 2);
        a.unscaled = true;
        Time.timeScale = 0;
        Host.Run(0.5f);
        Assert.Equal(180, gun.shootingAngle, 1);
        NoErrors();
    }
}
