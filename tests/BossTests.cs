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
}
