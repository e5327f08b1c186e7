using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RandomModeTests : HostTest
{
    public class Spawned : MonoBehaviour
    {
        public static List<string> log = new List<string>();
        void Start()
        {
            GunSystem g = GetComponent<GunSystem>();
            Vector2 p = transform.position, v = GetComponent<Rigidbody2D>().velocity;
            bool inward = v.magnitude >= 2.5f && p.x * v.x + p.y * v.y < 0, orbits = GetComponent<Orbit>() && v == Vector2.zero;
            log.Add(string.Join(" ", Mathf.Abs(p.x) <= 8.5f && Mathf.Abs(p.y) <= 4.5f, g.autoShoot && g.bullet.name == "EnemyBullet",
                g.shootingArc <= 80 && g.onceShotCount <= 3 && g.speed <= 7 && g.cd == 0.25f, inward != orbits));
        }
    }

    [Fact]
    public void RandomModeEmitsCountsDownRecordsTheBestAndEnds()
    {
        Stage.Camera();
        Stage.Border();
        CharacterInfo ixya = Stage.Ixya();
        GameManager gm = Stage.GameManager(ixya.body);
        BattleController battle = Stage.Battle(ixya);
        GameObject emitter = Host.Prefab("Emitter");
        emitter.AddComponent<GunSystem>();
        emitter.AddComponent<Rigidbody2D>();
        AutoDestroy ad = emitter.AddComponent<AutoDestroy>();
        ad.destroyWhenEnabled = false;
        ad.destroyWhenOutOfMap = true;
        emitter.AddComponent<Spawned>();
        GameObject g = Stage.Inactive("RandomMode");
        RandomModeManager m = g.AddComponent<RandomModeManager>();
        m.monsterEmittor = emitter;
        m.monsterList.Add(Stage.EnemyBulletPrefab());
        m.timeText = Stage.NewText("Time");
        m.bestScoreText = Stage.NewText("Best");
        m.maxEmittorCount = 6;
        m.time = 71;
        m.endEffect = Stage.Inactive("End");
        m.bgm = AudioClip.Create("bgm", 441000, 1, 44100, false);
        PlayerPrefs.SetInt("Random Mode Best", 50);
        Spawned.log.Clear();
        g.SetActive(true);
        Host.Frame();
        Assert.Equal("Best : 50", m.bestScoreText.text);
        Assert.True(gm.GetComponent<AudioSource>().clip == m.bgm && gm.GetComponent<AudioSource>().isPlaying);
        Object.Destroy(Player.current.gameObject);
        Host.Run(0.1f);
        Assert.True(Player.current);
        Input.SetKey(KeyCode.R, true);
        Input.SetButton("Fire1", true);
        Host.Run(10);
        Assert.Equal(0, PlayerPrefs.GetInt("Random Mode Best"));
        Assert.Equal("Time Left : 1:00", m.timeText.text);
        Assert.Equal(6, m.counter);
        Assert.Equal(new[] { "True True True True" }, new HashSet<string>(Spawned.log));
        Host.Run(61);
        Assert.True(m.endEffect.activeSelf && !g.activeSelf && battle.GetScore() > 0);
        Assert.Equal(battle.GetScore(), PlayerPrefs.GetInt("Random Mode Best"));
        float hp = Player.current.hp;
        Player.current.DealDamage(100);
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
        GameObject target = new GameObject("Target"), a = Stage.Inactive("A"), b = Stage.Inactive("B");
        target.transform.position = new Vector3(1, 1);
        a.transform.position = new Vector3(4, 1);
        Orbit oa = a.AddComponent<Orbit>();
        oa.target = target;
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
        Object.Destroy(target);
        Host.Frame();
        Vector2 left = a.transform.position;
        Host.Run(0.5f);
        Assert.True(left == (Vector2)a.transform.position);
        NoErrors();
    }

    [Fact]
    public void BgSelectorShowsTheChosenBgAndChangesIt()
    {
        GameObject[] bgs = { Stage.Inactive("Bg0"), Stage.Inactive("Bg1"), Stage.Inactive("Bg2") };
        RandomModeBgSelector room = new GameObject("Room").AddComponent<RandomModeBgSelector>();
        room.bgGroup = bgs;
        room.bgChangeEffect = Stage.Inactive("Effect");
        RandomModeBgSelector.selectedBgNumber = 0;
        bgs[0].SetActive(true);
        room.ChangeBg(2);
        Assert.True(room.bgChangeEffect.activeSelf && bgs[0].activeSelf);
        Host.Run(0.72f);
        Assert.True(!bgs[0].activeSelf && bgs[2].activeSelf && RandomModeBgSelector.selectedBgNumber == 2);
        GameObject[] battleBgs = { Stage.Inactive("Bg0"), Stage.Inactive("Bg1"), Stage.Inactive("Bg2") };
        GameObject g = Stage.Inactive("Battle");
        RandomModeBgSelector battle = g.AddComponent<RandomModeBgSelector>();
        battle.bgGroup = battleBgs;
        battle.inBattle = true;
        g.SetActive(true);
        Host.Frame();
        RandomModeBgSelector.selectedBgNumber = 0;
        Assert.True(!battleBgs[0] && !battleBgs[1] && battleBgs[2].activeSelf);
        NoErrors();
    }
}
