/*
 * Player projectile that, on touching an "Enemy"-tagged trigger, spawns an optional hit effect and
 * broadcasts OnHitPlayerBullet with itself to that collider's GameObject and its children. It
 * repeats the hit every hitGap seconds while the overlap lasts. Its own hp drops through
 * OnHitEnemyBullet messages, and it removes itself on timeout, when hp reaches zero, or on
 * OnHitEnemy when destroyWhenHitEnemy is set.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    Player parent;
    public float hitGap;

    public GameObject hitEffect;

    float hitClock;
    public float hp = 50;
    public float damage = 20;

    public float lastTime = 1;
    public bool destroyWhenHitEnemy=true;

    void OnEnable()
    {
        if (lastTime > 0)
            Destroy(gameObject, lastTime);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!isActiveAndEnabled || other.tag != "Enemy")
        {
            return;
        }

        if (!parent)
        {
            parent = Player.current.GetComponent<Player>();
        }

        if (hitEffect)
            Instantiate(hitEffect, transform.position, Quaternion.identity);

        other.BroadcastMessage("OnHitPlayerBullet", this, SendMessageOptions.DontRequireReceiver);
    }
    void OnTriggerStay2D(Collider2D other)
    {
        // Repeat hits are off when hitGap is no longer than one step; e.g. hitGap 0.1 with 0.02 s
        // steps gives a repeat on every fifth Stay call.
        if (hitGap <= Time.deltaTime)
        {
            return;
        }
        hitClock += Time.deltaTime;
        if (hitClock >= hitGap)
        {
            hitClock = 0;
            OnTriggerEnter2D(other);
        }

    }
    void OnHitEnemyBullet(EnemyBullet other)
    {
        hp -= other.damage;
        if (hp <= 0)
        {
            Destroy(gameObject);
        }
    }
    void OnHitEnemy(Enemy other)
    {
        if (destroyWhenHitEnemy)
            Destroy(gameObject);
    }
    public void SetParent(Player p)
    {
        parent = p;
    }
}
