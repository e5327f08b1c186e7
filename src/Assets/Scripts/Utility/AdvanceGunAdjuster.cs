/*
 * Changes a GunSystem over time from the moment this component is enabled. While the cd and angle
 * curves have at least two keys, they set the gun's cooldown and shooting angle each frame from
 * the elapsed clock. With randomBullet set, a coroutine swaps in a random bullet from bulletList
 * every bulletChangeGap seconds. A missing gun reference falls back to the GunSystem on the same
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvanceGunAdjuster : MonoBehaviour
{
    public GunSystem gun;
    public AnimationCurve cdCurve;

    public AnimationCurve angleCurve;

    public GameObject[] bulletList;
    public bool randomBullet;
    public float bulletChangeGap;

    public bool unscaled;

    float clock;

    bool isBulletChanging;

	// Use this for initialization
	void OnEnable () {
        clock = 0;
        // Unity stops coroutines on disable, so the flag is cleared here to let the bullet changer
        // start again.
        isBulletChanging = false;
        if (!gun)
        {
            gun = GetComponent<GunSystem>();
        }
    }
	
	// Update is called once per frame
	void Update () {
        clock += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;

        // A curve with zero or one key is treated as unset, and the gun keeps its own value.
        if (cdCurve.keys.Length > 1)
        {
            gun.cd = cdCurve.Evaluate(clock);
        }

        if (randomBullet && !isBulletChanging)
        {
            isBulletChanging = true;
            StartCoroutine(BulletChange());
        }

        if (angleCurve.keys.Length > 1)
        {
            gun.shootingAngle = angleCurve.Evaluate(clock);
        }

    }
    IEnumerator BulletChange()
    {
        while (gun != null)
        {
            // The upper bound of the integer Random.Range is exclusive, so every index from 0 to
            // Length-1 can be chosen.
            gun.bullet = bulletList[Random.Range(0, bulletList.Length)];
            // WaitForSeconds uses scaled time, even when unscaled is set.
            yield return new WaitForSeconds(bulletChangeGap);
        }
    }
}
