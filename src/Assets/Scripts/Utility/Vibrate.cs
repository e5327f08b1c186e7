/*
 * Shakes the object for a given time by moving it to random offsets within ±amplitude of where it
 * stood when the shake began. A request made during a shake is ignored, and pressing 0 starts a
 * three-second shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vibrate : MonoBehaviour
{
    private bool isShaking;

    public float amplitude = 2;
    // Update is called once per frame
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            StartVibrate(3f);
        }
    }

    public void StartVibrate(float time)
    {
        if (isShaking || amplitude <= 0)
        {
            return;
        }
        StartCoroutine(Vibrating(time));
    }

    IEnumerator Vibrating(float time)
    {
        isShaking = true;
        var p = transform.position;
        while (time >= 0)
        {
            transform.position = new Vector3(p.x + Random.Range(-amplitude, amplitude), p.y + Random.Range(-amplitude, amplitude), p.z);
            yield return new WaitForSeconds(0);
            time -= Time.deltaTime;
        }
        // Restores the starting position.
        transform.position = p;
        isShaking = false;
    }

    
}
