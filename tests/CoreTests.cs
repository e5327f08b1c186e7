/*
 * Plays the example stage on scripted input, then tests gun spread, cooldown, mirroring and
 * aiming, and how the player takes damage under each rule toggle. Each test builds its scene
 * through Stage, sets input through the host and advances time with Host.Run. It then reads back
 * positions, velocities, hit points and UI text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : HostTest
{
    [Fact]
    public void ExampleStageRunsOnScriptedInput()
    {
        BattleController battle = Stage.Build();
        Input.SetButton("Fire1", true);
        Input.SetAxis("Horizontal", 1);
        Host.Run(1);
        // One second holding right with Fire1 moves the player past x=4.
        Assert.True(Player.current.transform.position.x > 4);
        Input.SetAxis("Horizontal", -1);
        Input.SetButton("Fire2", true);
        Host.Run(1);
        Input.SetAxis("Horizontal", 0);
        Host.Run(8);
        // After ten more seconds of shooting, fewer than three enemies remain and the score is
        // above 300.
        Assert.True(Enemy.GetAllEnemy().Count < 3);
        Assert.True(battle.GetScore() > 300);
        Assert.Equal("Score : " + battle.GetScore(), battle.scoreText.text);
        Assert.Equal("Special : 2", battle.specialText.text);
        NoErrors();
    }

    static float[] Angles(GameObject[] bullets)
    {
        // Adding 360 before the modulo wraps negative angles, so -90 becomes 270. The int is kept
        // as a float so it can be compared with float arrays.
        return bullets.Select(b => Mathf.RoundToInt(Stg.General.VectorToDegree(b.GetComponent<Rigidbody2D>().velocity) + 360) % 360 * 1f).ToArray();
    }

    [Fact]
    public void GunSpreadsCoolsDownMirrorsAndAims()
    {
        GameObject owner = new GameObject("Owner");
        GunSystem gun = Stage.Gun(owner, Stage.EnemyBulletPrefab(), 90, 1, 5);
        gun.onceShotCount = 3;
        gun.shootingArc = 60;
        // Three shots over a 60° arc centred on 90° are spaced 60 / (3 - 1) = 30° apart.
        Assert.Equal(new[] { 60f, 90f, 120f }, Angles(gun.Shoot()));
        Assert.Empty(gun.Shoot());
        Host.Run(0.5f);
        Assert.Empty(gun.Shoot());
        // The first shot was at 0 and the cooldown is 1, so 1.02 seconds lets the gun fire again.
        Host.Run(0.52f);
        gun.shootingArc = 360;
        gun.onceShotCount = 4;
        // On a full circle four shots are spaced 360 / 4 = 90°, not 360 / 3, so the first and last
        // shots do not overlap.
        Assert.Equal(new[] { 90f, 180f, 270f, 0f }, Angles(gun.Shoot()));
        gun.ResetCdClock();
        gun.onceShotCount = 1;
        gun.shootingAngle = 0;
        owner.transform.localScale = new Vector3(-1, 1, 1);
        // A negative x scale on the owner mirrors angle 0 to 180.
        Assert.Equal(new[] { 180f }, Angles(gun.Shoot()));
        gun.ResetCdClock();
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(3, 4);
        GameObject aimed = gun.Shoot(target)[0];
        // Aiming from the origin at (3, 4) with speed 5 gives velocity (3, 4). The rotation is
        // atan2(4, 3) ≈ 53°.
        Assert.True(new Vector2(3, 4) == aimed.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(53f, Mathf.RoundToInt(aimed.transform.eulerAngles.z));
        NoErrors();
    }

    static BattleController PlayerStage()
    {
        Stage.Camera();
        Stage.Border();
        return Stage.Battle(Stage.Ixya());
    }

    static GameObject HitPlayer(GameObject enemyBullet)
    {
        // The bullet appears on the player and one frame runs, so the hit has landed when this
        // returns.
        GameObject b = Object.Instantiate(enemyBullet, Player.current.transform.position, Quaternion.identity);
        Host.Frame();
        return b;
    }

    [Fact]
    public void EnemyBulletsHurtThePlayerWhoRevivesThenDiesForGood()
    {
        BattleController battle = PlayerStage();
        GameObject enemyBullet = Stage.EnemyBulletPrefab();
        Player p = Player.current;
        // The hit destroys the bullet, so the returned reference reads as false.
        Assert.False(HitPlayer(enemyBullet));
        Assert.Equal(800, p.hp);
        // The hit leaves 800 hp and the bar shows 0.8.
        Assert.Equal(0.8f, battle.hpBar.transform.localScale.x, 3);

        p.hp = 100;
        p.bomb = 0;
        // A lethal hit with a chance left revives the player: chance becomes 1, hp 1000 and bombs
        // 3.
        HitPlayer(enemyBullet);
        Assert.Equal(1, p.chance);
        Assert.Equal(1000, p.hp);
        Assert.Equal(3, p.bomb);
        Assert.Equal("Chance : 1", battle.chanceText.text);
        HitPlayer(enemyBullet);
        // Right after reviving, a hit does no damage. The three-second run lets that window pass.
        Assert.Equal(1000, p.hp);
        Host.Run(3);

        p.chance = 0;
        p.hp = 100;
        HitPlayer(enemyBullet);
        // The extra frame lets the player's destruction complete before it is checked.
        Host.Frame();
        Assert.False(Player.current);
        Assert.True(battle.noChanceUi.activeSelf);
        NoErrors();
    }

    [Fact]
    public void EnjoyModeSparesAndOneShotKillTakesAllHp()
    {
        PlayerStage();
        GameObject enemyBullet = Stage.EnemyBulletPrefab();
        GlobalSettings.enjoyMode = true;
        HitPlayer(enemyBullet);
        Assert.Equal(1000, Player.current.hp);
        GlobalSettings.enjoyMode = false;
        GlobalSettings.oneShotKill = true;
        HitPlayer(enemyBullet);
        // Under oneShotKill a single hit costs a chance.
        Assert.Equal(1, Player.current.chance);
        NoErrors();
    }
}
