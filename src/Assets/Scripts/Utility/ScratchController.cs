/*
 * Turns on the camera's noise and scratches effect when enabled, then turns it off after time
 * seconds have counted down.
 */
using UnityEngine;

public class ScratchController : MonoBehaviour {

    UnityStandardAssets.ImageEffects.NoiseAndScratches nas;
    public float time;
    /// <summary>
    /// The clock is static and shared by every instance, so the most recently enabled controller
    /// sets the countdown for all of them.
    /// </summary>
    static float clock;

    // Use this for initialization
    void OnEnable () {
        nas = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>();
        clock = time;
        nas.enabled = true;
    }
	
	// Update is called once per frame
	void Update () {
        // The clock stops at zero or below instead of falling further each frame.
        clock -= clock > 0 ? Time.deltaTime : 0;
        if (clock <= 0)
        {
            nas.enabled = false;
        }
    }
}
