/*
 * Makes an enemy projectile that hurts the player on contact and can be shot down for score.
 * OnEnable schedules its expiry, either destroy or deactivate, and optionally starts a delay
 * before it can do damage. It wires enemyBulletDie to Die and to the controller's combo refresh,
 * and adds the bullet to a shared list. Any path that ends the bullet goes through enemyBulletDie,
 * so Die pays the score and then removes the bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyBullet : MonoBehaviour {

    public float hp = 20;
    public float damage = 200;
    public bool destroyWhenHitPlayer = true;
    public float damageDelay;
    public float lastTime = 3f;
    public bool justDeactivate;
    public int score = 20;
    public UnityEvent enemyBulletDie;

    public static List<EnemyBullet> allBullets;


    public static List<EnemyBullet> GetAllEnemyBullets()
    {
        if(allBullets == null)
        {
            allBullets = new List<EnemyBullet>();
        }
        return allBullets;
    }
    void OnEnable()
    {
        this.tag = "Enemy";
        // A lastTime of 0 or less means the bullet never expires on its own. A deactivated bullet
        // reschedules this when enabled again.
        if (this.lastTime > 0)
        {
            if (!justDeactivate)
            {
                Destroy(this.gameObject, lastTime);
            }
            else
            {
                Invoke("DeactivateSelf", lastTime);
            }
        }
        // During the delay the tag is "NotEnemy" instead of "Enemy". The "Enemy" tag set just
        // above is restored when the delay ends.
        if(damageDelay > 0)
        {
            StartCoroutine(DamageDelay());
        }

        if (BattleController.current)
        {
            enemyBulletDie.AddListener(BattleController.current.UpdateComboWithoutAddCount);
        }
        enemyBulletDie.AddListener(Die);
        GetAllEnemyBullets().Add(this);
    }
    void DeactivateSelf()
    {
        this.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        EnemyBullet.allBullets.Remove(this);
        if (BattleController.current)
        {
            enemyBulletDie.RemoveListener(BattleController.current.UpdateComboWithoutAddCount);
        }
        enemyBulletDie.RemoveListener(Die);
    }
    void OnHitPlayerBullet(PlayerBullet other)
    {
        // With this setting on, player bullets pass through, and the player bullet gets no
        // OnHitEnemyBullet message.
        if (GlobalSettings.noDamageBetweenBullet)
        {
            return;
        }
        this.hp -= other.damage;
        if(this.hp <= 0)
        {
            // Any hit that leaves hp at 0 or below invokes enemyBulletDie, including a hit on a
            // bullet already below zero.
            enemyBulletDie.Invoke();
        }
        other.BroadcastMessage("OnHitEnemyBullet", this, SendMessageOptions.DontRequireReceiver);
    }
    void OnHitPlayer(Player other)
    {
        other.DealDamage(damage);        
        // If destroyWhenHitPlayer is off, the bullet stays and can damage the player again on
        // later contacts.
        if (destroyWhenHitPlayer)
        {
            enemyBulletDie.Invoke();
        }
    }
    IEnumerator DamageDelay()
    {
        this.tag = "NotEnemy";
        yield return new WaitForSeconds(damageDelay);
        this.tag = "Enemy";
    }

    void Die()
    {
        // Score is added before removal, so destroying a bullet by collision also pays its score.
        if(BattleController.current)
            BattleController.current.AddScore(score);
        if (!justDeactivate)
            Destroy(this.gameObject);
        else
        {
            DeactivateSelf();
        }

    }
}
