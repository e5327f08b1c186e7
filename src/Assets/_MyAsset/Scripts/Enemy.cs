/*
 * Gives a hittable enemy its health, death rewards and effects, and registers it in a shared list
 * of live enemies. Player bullets report hits through OnHitPlayerBullet, which lowers hp and fires
 * EnemyDie when hp reaches zero. EnemyDie runs OnDie and, when a battle controller exists, its
 * UpdateCombo. OnDie then spawns the death effect and items, adds score, and either destroys the
 * object or refills it for reuse. Leaving the map border destroys the enemy when that option is
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Enemy : MonoBehaviour {

    public float hp;
    [Header("Life")]
    public float hpMax = 50;
    public float destroyDelay;
    private bool isDie;
    public GameObject dieItem;
    public UnityEvent EnemyDie;
    public bool destroyWhenOutOfMap = true;

    [Header("Bonus")]
    public int score = 100;
    public int dieItemCount = 5;

    [Header("EffectGroup")]
    public GameObject bornEffect;
    public GameObject dieEffect;

    [Header("OtherSettings")]
    public bool autoSetTagAndLayer = true;

    public bool doNotDestroyIfDie;

    public bool invicible;

    /// <summary>
    /// Created on first use by GetAllEnemy. OnEnable adds each enemy and OnDisable removes it, so
    /// the list holds only enabled enemies.
    /// </summary>
    private static List<Enemy> allEnemys;
    [HideInInspector]public UnityEvent EnemyHurt;

    public static List<Enemy> GetAllEnemy()
    {
        if(allEnemys == null)
        {
            allEnemys = new List<Enemy>();
        }
        return allEnemys;
    }

    void OnEnable()
    {
        Refresh();
        if (autoSetTagAndLayer)
        {
            this.tag = "Enemy";
            this.gameObject.layer = 8;
        }


        // OnDie is added before UpdateCombo, so among these runtime listeners the score for this
        // kill is added before the combo count rises.
        EnemyDie.AddListener(OnDie);
        if (BattleController.current)
        {
            EnemyDie.AddListener(BattleController.current.UpdateCombo);
        }
        GetAllEnemy().Add(this);

    }

    void OnDisable()
    {
        allEnemys.Remove(this);
        EnemyDie.RemoveListener(OnDie);
        if (BattleController.current)
        {
            EnemyDie.RemoveListener(BattleController.current.UpdateCombo);
        }
    }
    void Refresh()
    {
        // Runs on every enable and after each survived death, so the enemy always restarts at full
        // hp with isDie cleared.
        this.hp = this.hpMax;
        this.isDie = false;
        if (bornEffect)
        {
            GameObject.Instantiate(bornEffect, this.transform.position, Quaternion.identity);
        }
    }
    void Update()
    {
        if (destroyWhenOutOfMap && !BorderManager.current.mapBorder.IsInBorder(this.gameObject))
        {
            Destroy(this.gameObject);
        }
    }

    void OnHitPlayerBullet(PlayerBullet other)
    {
        // An invincible enemy returns before notifying the bullet, so the bullet gets no
        // OnHitEnemy message.
        if (invicible)
        {
            return;
        }
        other.BroadcastMessage("OnHitEnemy",this, SendMessageOptions.DontRequireReceiver);

        // A dead enemy still notifies the bullet but takes no damage, which keeps EnemyDie from
        // firing again during destroyDelay.
        if (isDie) return;

        // Clamps at zero. For example, hp 30 hit for 50 becomes 0 rather than −20.
        this.hp = hp < other.damage ? 0 : hp - other.damage;
        this.EnemyHurt.Invoke();

        if (hp <= 0)
        {

            this.EnemyDie.Invoke();
        }
    }

    void OnDie()
    {
        // Guards against a second EnemyDie invocation in the same life paying out score and items
        // twice.
        if (isDie)
        {
            return;
        }
        this.isDie = true;
        if (dieEffect)
        {
            GameObject.Instantiate(dieEffect, this.transform.position, Quaternion.identity);
        }
        if (dieItem)
        {
            for (int i = 0; i < this.dieItemCount; i++)
            {
                GameObject.Instantiate(dieItem, this.transform.position, Quaternion.identity);
            }
        }
        if (BattleController.current)
        {
            BattleController.current.AddScore(this.score);
        }
        
        if (!doNotDestroyIfDie)
        {
            Destroy(this.gameObject, this.destroyDelay);
        }
        else
        {
            // With doNotDestroyIfDie set, the enemy revives at full hp. Each later death pays
            // score and items again.
            Refresh();
        }
    }

    public void SetInvicible(float time)
    {
        // The coroutine is stopped and started by name, so a new call replaces any running timer
        // rather than stacking with it.
        this.StopCoroutine("InvicibleAux");
        StartCoroutine("InvicibleAux", time);

    }

    IEnumerator InvicibleAux(float time)
    {
        invicible = true;
        yield return new WaitForSeconds(time);
        invicible = false;
    }

    
}
