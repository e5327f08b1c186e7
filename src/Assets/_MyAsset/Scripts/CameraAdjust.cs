/*
 * Sets window resolution, fullscreen mode and refresh rate once per run; the static flag stops
 * later instances in other scenes from repeating it.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {

    public int screenWidth = 1280;
    public int screenHeight = 720;
    public int fps = 60;
    public bool startFullScreen;
    public static bool isScreenAdjusted;

	void Start () 
    {
        if (!isScreenAdjusted)
        {
            Screen.SetResolution(screenWidth, screenHeight, startFullScreen, fps);
            isScreenAdjusted = true;
        }
	}
	
	
}
