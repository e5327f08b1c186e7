/*
 * Drives a warning line that stays harmless at first and then becomes a short-lived damaging hit.
 * OnEnable turns the collider off. After noDamageTime, Release turns on the animation and
 * collider, frees the effect and schedules destruction. For example, with the defaults the line is
 * harmless for 1 second and then damages for 0.25 seconds before it is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(AutoAnimationSimple))]
[RequireComponent(typeof(EnemyBullet))]
public class DelayLine : MonoBehaviour {

    public bool autoRelease = true;

    public float noDamageTime = 1f;
    public float damageTime = 0.25f;
    float clock = 0f;

    public GameObject effect;

    private void OnEnable()
    {
        // The line does no damage until Release enables the collider again.
        GetComponent<BoxCollider2D>().enabled = false;
    }

    private void Update()
    {
        // If autoRelease is off, something else must call Release, or the line never turns
        // damaging.
        if (autoRelease)
        {
            clock += Time.deltaTime;
            if(clock >= noDamageTime)
            {
                Release();
            }
        }
    }

    public void Release()
    {
        GetComponent<AutoAnimationSimple>().enabled = true;

        GetComponent<BoxCollider2D>().enabled = true;

        if (effect)
        {
            // The effect is unparented first so that destroying this object does not take the
            // effect with it.
            effect.transform.parent = null;
            effect.SetActive(true);
        }

        Destroy(gameObject, damageTime);
    }
}
