/*
 * Chases a target with a Rigidbody2D. After actionDelay, each physics step pushes toward the
 * target with a force chosen by difficulty and caps speed at maxSpeed. Without a set target, it
 * takes the current player. A bomber broadcasts OnDie on every frame its damageBody is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Tracker : Enemy {

    [System.Serializable]
    public class Difficulty
    {
        public float force;
    }
    static float maxSpeed = 5f;

    [HideInInspector]
    public GameObject target;
    [HideInInspector]
    public float force = 10f;
    public Difficulty[] difficultyArray;
    public float actionDelay = 2f;
    public GameObject damageBody;
    public bool bomber;
    bool canAction;

    private void Start()
    {
        StartCoroutine(ActionDelay());
    }

    private void Update()
    {
        if (bomber && !damageBody)
            BroadcastMessage("OnDie", null, SendMessageOptions.DontRequireReceiver);
    }

    private void FixedUpdate()
    {
        if (!canAction)
            return;
        // This overwrites force every step, so its serialized default is unused once acting
        // begins.
        force = difficultyArray[GameManager.currentDifficulty - 1].force;
        if (!target && Player.current)
            target = Player.current.gameObject;
        if (target)
            GetComponent<Rigidbody2D>().AddForce((target.transform.position - transform.position).normalized * force);
        // Clamping runs even without a target: for example, velocity (6, 8) has magnitude 10 and
        // becomes (3, 4).
        GetComponent<Rigidbody2D>().velocity = Vector2.ClampMagnitude(GetComponent<Rigidbody2D>().velocity, maxSpeed);
    }

    IEnumerator ActionDelay()
    {
        canAction = false;
        yield return new WaitForSeconds(actionDelay);
        canAction = true;
        // Drag drops to zero only when acting starts.
        GetComponent<Rigidbody2D>().drag = 0f;
    }
}
