/*
 * Enabling this object stores a PlayerPrefs flag under randomModeLock.
 */
using UnityEngine;

public class EndingController : MonoBehaviour
{
    public GameObject[] sceneEndControllerGroup;
    public static string randomModeLock = "RandomModeOn";
	
    void OnEnable()
    {
        // The key is public and static, so other code can read the same flag.
        PlayerPrefs.SetInt(randomModeLock, 1);
    }
}
