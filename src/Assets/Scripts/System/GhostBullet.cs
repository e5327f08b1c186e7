/*
 * Steers a bullet toward a randomly chosen target by turning its Rigidbody2D velocity toward that
 * target every frame. The target is picked once, at Start. The bullet keeps its current speed
 * while it turns.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerBullet))]
public class GhostBullet : MonoBehaviour {

    private Transform target;

	// Use this for initialization
	void Start () {
        FindTarget();
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            Vector2 v = GetComponent<Rigidbody2D>().velocity;
            // Only the direction changes. For example, a speed of 5 stays 5 while the velocity
            // swings to point at the target.
            Vector2 v1 = (target.position - transform.position).normalized * v.magnitude;
            GetComponent<Rigidbody2D>().velocity = v1;
        }
    }

    void FindTarget()
    {
        List<Enemy> enemyList = Enemy.GetAllEnemy();
        if (enemyList.Count > 0)
        {
            target = enemyList[Random.Range(0, enemyList.Count)].transform;
        }
        // Random.Range(0, 2) returns 0 or 1, so when damage between bullets is allowed there is a
        // half chance that a random enemy bullet replaces the chosen enemy.
        if(Random.Range(0,2) >= 1 && !GlobalSettings.noDamageBetweenBullet)
        {
            List<EnemyBullet> enemyBulletList = EnemyBullet.GetAllEnemyBullets();
            if (enemyBulletList.Count > 0)
            {
                target = enemyBulletList[Random.Range(0, enemyBulletList.Count)].transform;
            }
        }
    }
}
