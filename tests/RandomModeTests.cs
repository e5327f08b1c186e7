/*
 * Runs random mode from start to finish and checks Orbit movement. RandomModeManager spawns
 * emitter copies, each with a gun, a rigidbody and self-destruction when it leaves the map. Each
 * copy's Spawned component records what kind of motion it has through static fields that the test
 * clears first. The test then checks the countdown, the best-score record, the end state and the
 * return to the start scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RandomModeTests : HostTest
{
    public class Spawned : MonoBehaviour
    {
        /// <summary>
        /// Static fields, so they must be cleared before each run.
        /// </summary>
        public static HashSet<string> kinds = new HashSet<string>();
        public static int made;
        void Start()
        {
            made++;
            GunSystem g = GetComponent<GunSystem>();
            Vector2 p = transform.position, v = GetComponent<Rigidbody2D>().velocity;
            // An emitter outside ±8.5 by ±4.5, or with a gun that is not auto-firing or is too
            // strong, counts as "". One carrying Orbit counts as "orbit". One heading toward the
            // origin (negative dot product) at speed 2.5 or more counts as "line". For example, p
            // (5, 0) with v (-3, 0) gives -15 at speed 3, so it is "line".
            kinds.Add(!(Mathf.Abs(p.x) <= 8.5f && Mathf.Abs(p.y) <= 4.5f && g.autoShoot && g.shootingArc <= 80 && g.onceShotCount <= 3 && g.speed <= 7) ? ""
                : GetComponent<Orbit>() ? "orbit" : p.x * v.x + p.y * v.y < 0 && v.magnitude >= 2.5f ? "line" : "");
        }
    }

    [Fact]
    public void RandomModeEmitsCountsDownRecordsTheBestAndEnds()
    {
        Stage.Camera();
        Stage.Border();
        CharacterInfo ixya = Stage.Ixya();
        AudioSource music = Stage.GameManager(ixya.body).GetComponent<AudioSource>();
        BattleController battle = Stage.Battle(ixya);
        GameObject emitter = Host.Prefab("Emitter");
        emitter.AddComponent<GunSystem>();
        emitter.AddComponent<Rigidbody2D>();
        AutoDestroy autoDestroy = emitter.AddComponent<AutoDestroy>();
        autoDestroy.destroyWhenEnabled = false;
        autoDestroy.destroyWhenOutOfMap = true;
        emitter.AddComponent<Spawned>();
        GameObject g = Stage.Inactive("RandomMode");
        RandomModeManager m = g.AddComponent<RandomModeManager>();
        m.monsterEmittor = emitter;
        m.monsterList.Add(Stage.EnemyBulletPrefab());
        m.timeText = Stage.NewText("Time");
        m.bestScoreText = Stage.NewText("Best");
        // At most six emitters, 0.25 seconds apart, each firing once a second, over 71 seconds.
        m.maxEmittorCount = 6;
        m.emittorGap = 0.25f;
        m.emittorShootingCd = 1;
        m.time = 71;
        m.endEffect = Stage.Inactive("End");
        m.bgm = AudioClip.Create("bgm", 441000, 1, 44100, false);
        PlayerPrefs.SetInt("Random Mode Best", 50);
        Spawned.kinds.Clear();
        Spawned.made = 0;
        g.SetActive(true);
        Host.Frame();
        Assert.Equal("Best : 50", m.bestScoreText.text);
        Assert.True(music.clip == m.bgm && music.isPlaying);
        Object.Destroy(Player.current.gameObject);
        Host.Run(0.1f);
        // A destroyed player is replaced within 0.1 seconds.
        Assert.True(Player.current);
        Input.SetKey(KeyCode.R, true);
        Input.SetButton("Fire1", true);
        Host.Run(10);
        // With R held, the saved best of 50 becomes 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Random Mode Best"));
        Assert.Equal("Time Left : 1:00", m.timeText.text);
        // The counter stays at six while more than six emitters have been made, so emitters that
        // leave the map are replaced.
        Assert.True(m.counter == 6 && Spawned.made > 6);
        // Over ten seconds both kinds of motion appear, and every emitter falls into one of them.
        Assert.Equal(new HashSet<string> { "line", "orbit" }, Spawned.kinds);
        Host.Run(61);
        // After the timer runs out, the end effect shows, the manager's object is off and the best
        // equals the score.
        Assert.True(m.endEffect.activeSelf && !g.activeSelf && battle.GetScore() > 0);
        Assert.Equal(battle.GetScore(), PlayerPrefs.GetInt("Random Mode Best"));
        float hp = Player.current.hp;
        Player.current.DealDamage(100);
        // After the end, damage no longer lowers hp.
        Assert.Equal(hp, Player.current.hp);
        Host.Run(5);
        Assert.Equal(GameManager.StartScene, SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void OrbitCirclesItsTargetAtItsRadius()
    {
        Stage.Border();
        Object.Instantiate(Stage.Ixya().body);
        GameObject t = new GameObject("T"), a = Stage.Inactive("A"), b = Stage.Inactive("B");
        t.transform.position = new Vector3(1, 1);
        a.transform.position = new Vector3(4, 1);
        Orbit oa = a.AddComponent<Orbit>();
        oa.target = t;
        oa.anglePerSec = 180;
        b.transform.position = new Vector3(0, -5);
        Orbit ob = b.AddComponent<Orbit>();
        ob.autoFindPlayerAsTarget = true;
        ob.SetRadius(2);
        ob.anglePerSec = 180;
        a.SetActive(true);
        b.SetActive(true);
        Host.Run(0.5f);
        Assert.True(new Vector2(1, 4) == (Vector2)a.transform.position && new Vector2(2, 0) == (Vector2)b.transform.position);
        NoErrors();
    }
}
