/*
 * Makes sure the stored total score exists, starting it at zero.
 */
using UnityEngine;

public class StartScene : MonoBehaviour
{
    void Start()
    {
        if (!PlayerPrefs.HasKey("TotalScore"))
        {
            PlayerPrefs.SetInt("TotalScore", 0);
        }
    }
}
