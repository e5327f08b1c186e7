/*
 * Drifts toward a randomly jittered point near the target and picks a new point every blinkCd
 * seconds. Update starts the picking coroutine whenever isTracking is false and lerps toward the
 * last chosen point every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackBlink : MonoBehaviour {

    public GameObject target;
    public bool autoFindPlayer;
    public float movingSpeed = 5f;
    public float xOffset = 3f, yOffset = 1f;
    public float blinkCd = 1.5f;
    Vector3 targetPosition;
    bool isTracking = false;

    private void OnEnable()
    {
        // Clearing the flag lets a fresh pick start, since deactivating the object stops the
        // coroutine and would leave isTracking true.
        isTracking = false;
    }

    // Update is called once per frame
    void Update () {
        if (target == null)
        {
            if (autoFindPlayer && Player.current)
                target = Player.current.gameObject;
            else
                return;
        }
        if(!isTracking)
        {
            StartCoroutine(BlinkToTarget());
        }
        transform.position = Vector3.Lerp(transform.position, targetPosition, movingSpeed * Time.deltaTime);
	}

    IEnumerator BlinkToTarget()
    {
        isTracking = true;
        // Each pick lies within ±xOffset and ±yOffset of the target and keeps this object's z.
        targetPosition = new Vector3(Random.Range(-xOffset, xOffset) + target.transform.position.x, Random.Range(-yOffset, yOffset) + target.transform.position.y, transform.position.z);
        yield return new WaitForSeconds(blinkCd);
        isTracking = false;
    }

}
