/*
 * Runs the game's battle scripts without a window: each test builds a stage through Stage, steps
 * frames with Host and scripted Input, and checks scores, hits, guns and enemies. Made is added to
 * prefabs and records each enabled copy, so tests can count bullets, effects and items by name
 * prefix. Its lists are static and shared by every test, so the BattleTests constructor clears
 * them before each test. The helpers build character and enemy prefabs and place copies, and every
 * test ends by calling NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Put on a prefab: records each copy made of it.
public class Made : MonoBehaviour
{
    /// <summary>
    /// Holds every recorded copy, including ones destroyed since, which is why callers test each
    /// entry for truth before they touch it.
    /// </summary>
    public static List<GameObject> all = new List<GameObject>();
    public static List<string> names = new List<string>();
    /// <summary>
    /// Recording happens on OnEnable, so a copy that is disabled and enabled again is counted
    /// twice.
    /// </summary>
    void OnEnable() { all.Add(gameObject); names.Add(name); }
    /// <summary>
    /// Matches by prefix, so a copy still counts when its name only starts with the prefab's name.
    /// </summary>
    public static int Count(string name) { return names.Count(n => n.StartsWith(name)); }
}

public class BattleTests : HostTest
{
    public BattleTests() { Made.all.Clear(); Made.names.Clear(); }

    /// <summary>
    /// Returns the same prefab so that calls can be chained.
    /// </summary>
    static GameObject Tag(GameObject prefab) { prefab.AddComponent<Made>(); return prefab; }
    static GameObject Bullet(string name, float damage = 20) { return Tag(Stage.PlayerBulletPrefab(name, 0.1f, damage)); }
    static GameObject At(GameObject prefab, Vector2 at) { return Object.Instantiate(prefab, at, Quaternion.identity); }
    /// <summary>
    /// Runs one frame after placing the copy so that its hits are processed before the caller
    /// checks anything; the returned copy is then tested for truth to see whether the hit destroyed
    /// it.
    /// </summary>
    static GameObject Hit(GameObject prefab, Component target) { GameObject g = At(prefab, target.transform.position); Host.Frame(); return g; }
    /// <summary>
    /// Holds the button for one frame and releases it for the next, so the scripts see both the
    /// press and the release.
    /// </summary>
    static void Press(string b) { Input.SetButton(b, true); Host.Frame(); Input.SetButton(b, false); Host.Frame(); }

    // The stage creating the selected character, or Ixya.
    static BattleController Build(Component selected = null)
    {
        // When a character is given, its body goes into a new CharacterInfo in the static
        // selection slot. Ixya is still built, and its bomb is tagged, so Ixya bombs can be
        // counted either way.
        Stage.Camera(); Stage.Border();
        if (selected) (CharacterSelection.currentSelectedCharacterInfo = ScriptableObject.CreateInstance<CharacterInfo>()).body = selected.gameObject;
        CharacterInfo ixya = Stage.Ixya();
        Tag(ixya.body.GetComponent<Ixya>().bomb);
        return Stage.Battle(ixya);
    }

    // A character's prefab, built as Stage.Ixya builds one.
    static T Body<T>(string name) where T : Component
    {
        // Gives the body the Player tag, a trigger circle collider, a Rigidbody2D and Player
        // before T is added, matching what Stage.Ixya builds.
        GameObject b = Host.Prefab(name);
        b.tag = "Player"; b.AddComponent<CircleCollider2D>().isTrigger = true;
        b.AddComponent<Rigidbody2D>(); b.AddComponent<Player>();
        return b.AddComponent<T>();
    }

    /// <summary>
    /// Gives Ode a special timeline that creates an "OdeStrike" after 0.1 s, an inactive attack
    /// object, a cooldown hint and a spear gun with a cd of 0.2 s.
    /// </summary>
    static Ode Ode()
    {
        var o = Body<Ode>("Ode");
        o.specialTimeLine = Stage.Inactive("Special", o.transform).AddComponent<TimeLine>();
        o.specialTimeLine.list.Add(new TimeLine.TimePoint { time = 0.1f, point = Bullet("OdeStrike"), type = TimeLine.TimePoint.Type.create });
        o.attackObject = Stage.Inactive("Attack", o.transform);
        (o.cdCompleteHint = new GameObject("Hint")).transform.SetParent(o.transform);
        o.spearGun = Stage.Gun(o.gameObject, Bullet("Spear"), 90, 0.2f, 10); o.dashInvicibleCd = 1;
        return o;
    }

    static T Spawn<T>(Vector2 at, float hpMax = 50) where T : Enemy
    {
        // The object stays inactive until hpMax is set, because activating it runs Awake and
        // OnEnable. Those must see the final hpMax.
        GameObject g = Stage.Inactive(typeof(T).Name); g.transform.position = at;
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        T e = g.AddComponent<T>(); e.hpMax = hpMax; g.SetActive(true);
        return e;
    }

    [Fact]
    public void StageScoresShowsItsBoardAndReloads()
    {
        // Ode was selected, so the player is expected to carry Ode and start at (0, -3). The
        // damage dealt here is what later shows as "Hurt : 1".
        var b = Build(Ode()); var p = Player.current;
        Assert.True(p.GetComponent<Ode>() && (Vector2)p.transform.position == new Vector2(0, -3));
        p.DealDamage(100);
        b.scorePerBomb = 1000; b.chanceBonusScore = 2000; b.triggerScore = 1500;
        for (int i = 0; i < 20; i++) b.UpdateCombo();
        b.AddScore(1000);
        Assert.True(b.scoreText.text == "Score : 1100" && b.specialText.text == "Special : 4" && !b.wrathOfAngelTimeLine.gameObject.activeSelf);
        b.AddScore(1000);
        Assert.True(b.specialText.text == "Special : 5" && b.chanceText.text == "Chance : 3");
        // About 2.1 s of timed play is expected to show as a clear time of 2 s and to leave
        // exactly one Ixya bomb made.
        b.SetTimer(true); Host.Run(2.1f);
        Assert.True(Made.Count("IxyaBomb") == 1 && !b.wrathOfAngelTimeLine.gameObject.activeSelf);
        GlobalSettings.noDamageBetweenBullet = true; b.RegisterAndShowScoreBoard();
        Assert.Equal(new[] { "Score : 2200", "Clear Time : 2s", "Max Combo : 20", "Hurt : 1", "Left Chance : 3", "NDBB " },
            new[] { b.boardScoreText.text, b.cleatTimeText.text, b.maxComboText.text, b.hurtTimeText.text, b.leftChanceText.text, b.modeText.text });
        // The reload waits 0.5 s, so running 0.6 s passes it. The scene's name and the total score
        // saved to PlayerPrefs are then checked.
        string loaded = null; SceneManager.sceneLoaded += (s, m) => loaded = s.name; b.ReloadScene(0.5f);
        Host.Run(0.6f); Assert.True(loaded == "Stage" && PlayerPrefs.GetInt("TotalScore") == 2200);
        NoErrors();
    }

    [Fact]
    public void OdeSpearsDashesAndSpecial()
    {
        Build(Ode());
        var p = Player.current; var o = p.GetComponent<Ode>();
        Input.SetButton("Fire1", true); Host.Run(1);
        // With a cd of 0.2 s, one second of holding Fire1 gives five or six spears, depending on
        // whether one fires on the first frame.
        Assert.InRange(Made.Count("Spear"), 5, 6);
        Input.SetButton("Jump", true); Host.Run(0.3f);
        Assert.True(o.attackObject.activeSelf && !o.cdCompleteHint.activeSelf);
        // Damage taken during the dash is expected not to lower hp, and releasing Jump ends the
        // attack.
        p.DealDamage(100); Input.SetButton("Jump", false); Host.Frame();
        Assert.False(o.attackObject.activeSelf);
        Press("Jump"); Assert.False(o.attackObject.activeSelf);
        Host.Run(1); Assert.True(o.cdCompleteHint.activeSelf);
        Press("Fire2"); Host.Run(0.2f);
        // One special costs one bomb, makes one strike and leaves hp at 1000.
        Assert.Equal(new[] { 1000f, 2f, 1f }, new[] { p.hp, p.bomb, Made.Count("OdeStrike") });
        // With no bombs left, pressing Fire2 must make no further strike.
        p.bomb = 0; Press("Fire2"); Host.Run(0.2f); Assert.Equal(1, Made.Count("OdeStrike"));
        NoErrors();
    }

    [Fact]
    public void LamentinaPinsAndGhostsHome()
    {
        Lamentina l = Body<Lamentina>("Lamentina");
        l.pinGun = Stage.Gun(l.gameObject, Bullet("Pin"), 90, 0.1f, 10);
        l.ghostGun = Stage.Gun(l.gameObject, Bullet("Ghost", 1).AddComponent<GhostBullet>().gameObject, 90, 0.1f, 3);
        l.invicibleTime = 1; Build(l);
        // Toggling enabled runs OnDisable and OnEnable again on the Lamentina component that the
        // player now carries.
        var p = Player.current; Host.Frame(); l = p.GetComponent<Lamentina>(); l.enabled = false; l.enabled = true; Input.SetButton("Fire1", true);
        // The enemy and the enemy bullet get huge hp so that they outlive the test as targets, one
        // at x 6 and one at x -6.
        Spawn<Enemy>(new Vector2(6, -3), 1e6f);
        At(Stage.EnemyBulletPrefab(), new Vector2(-6, -3)).GetComponent<EnemyBullet>().hp = 1e6f;
        Host.Run(0.5f);
        // A pin cd of 0.1 s over 0.5 s gives five pins. No ghost appears before Fire2.
        Assert.Equal(new[] { 5, 0 }, new[] { Made.Count("Pin"), Made.Count("Ghost") });
        Press("Fire2"); Host.Run(0.5f); Press("Fire2"); p.DealDamage(100);
        Assert.Equal(new[] { 1000f, 1f }, new[] { p.hp, p.bomb });
        Host.Run(0.7f); Assert.True(Made.Count("Ghost") >= 12);
        var xs = Made.all.Where(g => g && g.name.StartsWith("Ghost")).Select(g => g.GetComponent<Rigidbody2D>().velocity.x);
        // Ghosts are expected to move both left and right, towards the targets on either side of
        // the player.
        Assert.True(xs.Min() < 0 && xs.Max() > 0);
        Host.Run(0.5f); int ghosts = Made.Count("Ghost");
        // Without bombs, Fire2 must add no ghosts.
        p.bomb = 0; Press("Fire2"); Host.Run(0.3f); Assert.Equal(ghosts, Made.Count("Ghost"));
        NoErrors();
    }

    [Fact]
    public void HitsDeathsAndIxyaBombs()
    {
        var b = Build(); var e = Spawn<Enemy>(new Vector2(0, 2));
        e.dieEffect = Tag(Host.Prefab("Boom")); e.dieItem = Tag(Host.Prefab("Item")); e.dieItemCount = 3; e.enabled = false; e.enabled = true;
        GameObject shot = Bullet("Shot", 30);
        // The shot is expected to be used up by the hit.
        Assert.False(Hit(shot, e));
        // The second SetInvicible at 0.6 s keeps the enemy invincible at 1.2 s, so the shot passes
        // through and hp stays at 20, which is 50 minus the first shot's 30.
        e.SetInvicible(1); Host.Run(0.6f); e.SetInvicible(1); Host.Run(0.6f); Assert.True(Hit(shot, e) && e.hp == 20);
        e.invicible = false; Hit(shot, e);
        Assert.True(!e && Enemy.GetAllEnemy().Count == 0);
        // One death is expected to make one effect, three items and a combo of 1.
        Assert.True(Made.Count("Boom") == 1 && Made.Count("Item") == 3 && b.comboCountText.text == "Combo 1");
        GameObject eb = Stage.EnemyBulletPrefab(), hit = At(eb, Vector2.zero); var h = hit.GetComponent<EnemyBullet>(); h.enabled = false; h.enabled = true;
        // A shot hitting an enemy bullet is expected to destroy both and leave the score at 120.
        Assert.False(Hit(shot, hit.transform) || hit || b.GetScore() != 120);
        GlobalSettings.noDamageBetweenBullet = true; hit = At(eb, Vector2.zero);
        // With noDamageBetweenBullet set, the shot and the enemy bullet are both expected to
        // survive.
        Assert.True(Hit(shot, hit.transform) && hit);
        // An enemy spawned at x 12 is expected to be gone after one frame.
        Spawn<Enemy>(new Vector2(12, 0)); Host.Frame(); Assert.Empty(Enemy.GetAllEnemy());
        var p = Player.current; p.bomb = 1; Press("Fire2"); p.DealDamage(100); Press("Fire2");
        // The second Fire2 finds no bomb left, so only one Ixya bomb exists. The damage dealt in
        // between is expected not to lower hp.
        Assert.Equal(new[] { 1000f, 0f, 1f }, new[] { p.hp, p.bomb, Made.Count("IxyaBomb") });
        NoErrors();
    }

    [Fact]
    public void ShootersPerDifficultyAndAiming()
    {
        Build(); GameManager.currentDifficulty = 3;
        GameObject eb = Stage.EnemyBulletPrefab();
        var s = Stage.Shooter(new Vector2(-3, 3), eb);
        var a = Spawn<AimShooter>(new Vector2(3, 1));
        a.gunList = new[] { Stage.Gun(a.gameObject, eb, 0, 1, 1) };
        a.difficultyArray = new[] { null, null, new AimShooter.GunData { bullet = Tag(Stage.EnemyBulletPrefab()), speed = 5 } }; Host.Frame();
        // Difficulty 3 selects the third difficulty entry. An aim shooter at x 3 faces the player
        // at x 0, so its localScale.x turns negative.
        Assert.Equal(new[] { 4f, 5f, -1f }, new[] { s.gunList[0].onceShotCount, EnemyBullet.GetAllEnemyBullets().Count, a.transform.localScale.x });
        var aimed = EnemyBullet.GetAllEnemyBullets().Last();
        // With the player at (0, -3), the direction from (3, 1) is (-3, -4), whose length is 5, so
        // a speed of 5 gives exactly that velocity.
        Assert.True(aimed.GetComponent<Made>() && aimed.GetComponent<Rigidbody2D>().velocity == new Vector2(-3, -4));
        NoErrors();
    }

    [Fact]
    public void TrackersChaseAndBombersSplit()
    {
        Build(); var t = Spawn<Tracker>(new Vector2(0, 3));
        GameObject body = Stage.Inactive("Body", t.transform);
        var gun = Stage.Gun(t.gameObject, Stage.EnemyBulletPrefab(), 0, 1, 2);
        gun.onceShotCount = 6; gun.shootingArc = 360; gun.gameObject.AddComponent<SplitBullet>().gun = gun;
        t.difficultyArray = new[] { null, new Tracker.Difficulty { force = 10 } };
        t.actionDelay = 0.5f; t.damageBody = body; t.bomber = true;
        // With an actionDelay of 0.5 s, the tracker has not yet moved at 0.4 s.
        Host.Run(0.4f); Assert.Equal(3, t.transform.position.y);
        // Once the delay has passed it moves down towards the player, who stands directly below at
        // x 0.
        Host.Run(0.6f); Assert.True(t.transform.position.y < 2.5f && Mathf.Abs(t.transform.position.x) < 0.01f);
        // Destroying the damage body is expected to destroy the tracker. As a bomber, it fires its
        // six-shot ring when it dies.
        Object.Destroy(body); Host.Run(0.04f); Assert.False(t);
        Assert.Equal(6, EnemyBullet.GetAllEnemyBullets().Count);
        NoErrors();
    }

    [Fact]
    public void ReflectDelayLineDividedOuter()
    {
        Build(); var p = Player.current;
        var e = Spawn<Enemy>(new Vector2(0, 2), 1000);
        e.gameObject.AddComponent<BulletReflect>().gunList.Add(Stage.Gun(e.gameObject, Stage.EnemyBulletPrefab(), -90, 0, 0));
        // One player shot on the reflecting enemy is expected to produce exactly one enemy bullet.
        Hit(Bullet("Shot"), e); Assert.Single(EnemyBullet.GetAllEnemyBullets());
        GameObject dl = Host.Prefab("DelayLine"); dl.AddComponent<BoxCollider2D>().isTrigger = true;
        dl.AddComponent<DelayLine>().effect = Stage.Inactive("Fx", dl.transform);
        // The chained assignment sets both fields to false. It turns off the animation and stops
        // the line from being destroyed when it touches the player.
        dl.GetComponent<AutoAnimationSimple>().enabled = dl.GetComponent<EnemyBullet>().destroyWhenHitPlayer = false;
        var d = At(dl, p.transform.position).GetComponent<DelayLine>();
        Host.Run(0.5f); Assert.Equal(1000, p.hp);
        // The line deals nothing during its first 0.5 s. By 1.1 s it has dealt 200 and has
        // switched its animation and effect on.
        Host.Run(0.6f); Assert.Equal(800, p.hp);
        Assert.True(d.GetComponent<AutoAnimationSimple>().enabled && d.effect.activeSelf);
        GameObject outer = new GameObject("Outer"); outer.transform.position = new Vector2(5, -3);
        outer.AddComponent<CircleCollider2D>(); outer.AddComponent<DividedCollider>().colliderInfoTarget = p.gameObject;
        // A bullet hitting the divided collider is expected to cost the player 200 hp, passed on
        // through colliderInfoTarget.
        Hit(Stage.EnemyBulletPrefab(), outer.transform); Assert.Equal(600, p.hp);
        var c = outer.AddComponent<PlayerOuterController>();
        c.SetPlayerMovable(false); c.SetPlayerInvicible(1); Input.SetAxis("Horizontal", 1);
        // The player is held in place and invincible, so holding right for 0.2 s leaves x at 0 and
        // the damage is ignored.
        Host.Run(0.2f); p.DealDamage(100); Assert.True(p.transform.position.x == 0 && p.hp == 600);
        NoErrors();
    }

    [Fact]
    public void GunAdjusters()
    {
        GameManager.currentDifficulty = 3;
        GameObject g = Stage.Inactive("Gun");
        var gun = g.AddComponent<GunSystem>(); var d = g.AddComponent<GunDifficultyAdjustor>();
        d.cdGroup = new[] { 3f, 2f, 1f }; d.onceShotCountGroup = new[] { 5 }; d.speedGroup = new[] { 1f, 2f, 4f };
        // At difficulty 3 the third cd and speed entries are expected (1 and 4). The one-entry
        // onceShotCountGroup is expected to leave onceShotCount at 1 rather than 5.
        g.SetActive(true); Assert.Equal(new[] { 1f, 1f, 4f }, new[] { gun.cd, gun.onceShotCount, gun.speed });
        gun = Stage.Inactive("Advance").AddComponent<GunSystem>(); gun.autoShoot = true;
        var a = gun.gameObject.AddComponent<AdvanceGunAdjuster>();
        a.cdCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0.1f));
        a.angleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 180));
        a.bulletList = new[] { gun.bullet = Bullet("Red"), Bullet("Blue") };
        a.randomBullet = true; a.bulletChangeGap = 0.1f; gun.gameObject.SetActive(true);
        // Curves are linear in the stub, so at 0.5 s the cd is 0.5 + (0.1 - 0.5) × 0.5 = 0.3 and
        // the angle is 180 × 0.5 / 2 = 45.
        Host.Run(0.5f); Assert.True(Mathf.Abs(gun.cd - 0.3f) < 0.01f && Mathf.Abs(gun.shootingAngle - 45) < 1);
        // Random bullets changing every 0.1 s over the run are expected to use both colours more
        // than twice.
        Host.Run(1); Assert.True(Made.Count("Red") > 2 && Made.Count("Blue") > 2);
        NoErrors();
    }
}
