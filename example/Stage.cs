// The host's part: builds in code what a Unity scene of the game would hold, as the scene would hold it.
// Objects are built inactive, given their fields, then activated, as Unity loads a scene.
using UnityEngine;
using UnityEngine.UI;

public static class Stage
{
    /// <summary>
    /// Components added to the returned object get no Awake or OnEnable until SetActive(true) is
    /// called on it.
    /// </summary>
    public static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        if (parent) g.transform.SetParent(parent);
        return g;
    }

    /// <summary>
    /// Texts stay active because nothing must be set on them first; Program prints scoreText,
    /// comboCountText and specialText from these.
    /// </summary>
    public static Text NewText(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    /// <summary>
    /// Parented with worldPositionStays false, so the child keeps a zero local position on the
    /// parent's origin until moved, as Ixya's guns are.
    /// </summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g.AddComponent<T>();
    }

    public static GameObject Camera()
    {
        // Tagged MainCamera so that Camera.main can find it.
        GameObject g = new GameObject("Main Camera");
        g.tag = "MainCamera";
        g.AddComponent<Camera>();
        return g;
    }

    public static BorderManager Border()
    {
        BorderManager b = new GameObject("BorderManager").AddComponent<BorderManager>();
        // Only the top and left edges are set, to the same values for map and camera; the other
        // edges keep BorderManager's own defaults.
        b.mapBorder.up = b.camBorder.up = 5;
        b.mapBorder.left = b.camBorder.left = -9;
        return b;
    }

    public static GameManager GameManager(GameObject character)
    {
        GameObject g = Inactive("GameManager");
        g.AddComponent<AudioSource>();
        GameManager m = g.AddComponent<GameManager>();
        // Both fields are set while the object is inactive, so GameManager's Awake and OnEnable
        // already see them when it is activated below.
        m.character = character;
        m.adjustDifficulty = 2;
        g.SetActive(true);
        return m;
    }

    public static GameObject PlayerBulletPrefab(string name, float radius, float damage)
    {
        GameObject b = Host.Prefab(name);
        // The trigger collider and Rigidbody2D travel with every Instantiate copy, so GunSystem
        // can give each copy a velocity.
        b.AddComponent<CircleCollider2D>().radius = radius;
        b.GetComponent<CircleCollider2D>().isTrigger = true;
        b.AddComponent<Rigidbody2D>();
        PlayerBullet pb = b.AddComponent<PlayerBullet>();
        pb.damage = damage;
        return b;
    }

    public static GameObject EnemyBulletPrefab()
    {
        GameObject b = Host.Prefab("EnemyBullet");
        b.AddComponent<CircleCollider2D>().radius = 0.15f;
        b.GetComponent<CircleCollider2D>().isTrigger = true;
        b.AddComponent<Rigidbody2D>();
        b.AddComponent<EnemyBullet>();
        return b;
    }

    public static GunSystem Gun(GameObject owner, GameObject bullet, float angle, float cd, float speed)
    {
        // Angles are in degrees with 0 pointing right and turning counter-clockwise, so 90 fires
        // up and -90 fires down; cd is the least time in seconds between volleys.
        GunSystem gun = Child<GunSystem>(owner, "Gun");
        gun.bullet = bullet;
        gun.shootingAngle = angle;
        gun.cd = cd;
        gun.speed = speed;
        return gun;
    }

    /// <summary>Ixya, the default character: Player, Ixya, two guns of PlayerBullets, a trigger collider and a Rigidbody2D.</summary>
    public static CharacterInfo Ixya()
    {
        GameObject body = Host.Prefab("Ixya");
        body.tag = "Player";
        body.AddComponent<CircleCollider2D>().radius = 0.2f;
        body.GetComponent<CircleCollider2D>().isTrigger = true;
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<Player>();
        Ixya ixya = body.AddComponent<Ixya>();
        // Both guns share one bullet prefab; at cd 0.1 each fires at most ten bullets a second,
        // twenty for the pair.
        GameObject bullet = PlayerBulletPrefab("IxyaBullet", 0.15f, 20);
        ixya.guns = new[] { Gun(body, bullet, 90, 0.1f, 12), Gun(body, bullet, 90, 0.1f, 12) };
        // Offsets of -0.3 and 0.3 put the two streams side by side around the body.
        ixya.guns[0].transform.localPosition = new Vector3(-0.3f, 0);
        ixya.guns[1].transform.localPosition = new Vector3(0.3f, 0);
        // The bomb is a bullet with radius 20 and destroyWhenHitEnemy false, a large trigger that
        // is not used up on its first hit.
        ixya.bomb = PlayerBulletPrefab("IxyaBomb", 20, 100);
        ixya.bomb.GetComponent<PlayerBullet>().destroyWhenHitEnemy = false;
        CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
        info.characterName = "Ixya";
        info.body = body;
        return info;
    }

    /// <summary>The stage's BattleController with its UI texts and bars, creating the selected character.</summary>
    public static BattleController Battle(CharacterInfo defaultCharacter)
    {
        GameObject g = Inactive("BattleController");
        BattleController b = g.AddComponent<BattleController>();
        b.defaultCharacterInfo = defaultCharacter;
        b.characterCreatePosition = new Vector2(0, -3);
        b.hpBar = new GameObject("HpBar");
        b.chanceText = NewText("Chance");
        // NoChance, ScoreBoard, the three mode objects and WrathOfAngel are never activated here,
        // so they stay hidden until game code turns them on.
        b.noChanceUi = Inactive("NoChance");
        b.scoreText = NewText("Score");
        b.comboCountText = NewText("Combo");
        b.specialText = NewText("Special");
        b.scoreBoardCanvas = Inactive("ScoreBoard");
        b.boardScoreText = NewText("BoardScore");
        b.cleatTimeText = NewText("ClearTime");
        b.maxComboText = NewText("MaxCombo");
        b.hurtTimeText = NewText("Hurt");
        b.leftChanceText = NewText("LeftChance");
        b.modeText = NewText("Mode");
        b.modeGroup = new[] { Inactive("Enjoy"), Inactive("NDBB"), Inactive("OSK") };
        GameObject woa = Inactive("WrathOfAngel");
        b.wrathOfAngelTimeLine = woa.AddComponent<TimeLine>();
        b.wrathOfAngelTimeLine.enabled = false;
        // Requires the default character's body to carry an Ixya component. The timeline creates
        // that bomb 0.5 s after it starts and then deactivates its own object.
        b.wrathOfAngelTimeLine.list.Add(new TimeLine.TimePoint { time = 0.5f, point = defaultCharacter.body.GetComponent<Ixya>().bomb, type = TimeLine.TimePoint.Type.create });
        b.wrathOfAngelTimeLine.deactivateSelfIfEnd = true;
        g.SetActive(true);
        return b;
    }

    public static Shooter Shooter(Vector2 position, GameObject enemyBullet)
    {
        GameObject g = Inactive("Shooter");
        g.transform.position = position;
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        Shooter s = g.AddComponent<Shooter>();
        s.hpMax = 400;
        // The single gun points down and fires one bullet every second.
        s.gunList = new[] { Gun(g, enemyBullet, -90, 1, 4) };
        s.difficultyArray = new Shooter.GunData[3];
        for (int i = 0; i < 3; i++)
        {
            // By index: 0 gives 2 bullets every 1.5 s, 1 gives 3 every 1.25 s, and 2 gives 4 every
            // 1.0 s, all spread over a 60 degree arc.
            s.difficultyArray[i] = new Shooter.GunData { shootingArc = 60, onceShotCount = i + 2, speed = 4, cd = 1.5f - i * 0.25f };
        }
        g.SetActive(true);
        return s;
    }

    /// <summary>The whole stage: camera, border, game manager, battle with Ixya, three Shooters.</summary>
    public static BattleController Build()
    {
        // The character is built before GameManager and Battle, which take its body and its bomb.
        // The three Shooters sit at x -3, 0 and 3, height 3, and share one enemy bullet prefab.
        Camera();
        Border();
        CharacterInfo ixya = Ixya();
        GameManager(ixya.body);
        BattleController battle = Battle(ixya);
        GameObject enemyBullet = EnemyBulletPrefab();
        for (int i = -1; i <= 1; i++)
        {
            Shooter(new Vector2(i * 3, 3), enemyBullet);
        }
        return battle;
    }
}
