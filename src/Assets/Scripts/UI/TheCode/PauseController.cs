/*
 * Toggles a shared pause flag on Cancel and freezes scaled time by setting timeScale to 0.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public static bool isPause;

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            isPause = !isPause;
            Time.timeScale = isPause ? 0 : 1;
        }
    }
}
