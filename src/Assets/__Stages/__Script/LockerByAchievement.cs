/*
 * On enable, checks each named achievement key in PlayerPrefs. If one is missing, it either
 * deactivates this object or, when notJustDeactivate is set, invokes events once and stops
 * checking.
 */
using UnityEngine;
using UnityEngine.Events;

public class LockerByAchievement : MonoBehaviour {

    public string[] achievementName;
    public bool notJustDeactivate;
    public UnityEvent events;
    private void OnEnable()
    {
        for (int i = 0; i < achievementName.Length; i++)
        {
            if (!PlayerPrefs.HasKey(achievementName[i]) && !notJustDeactivate)
            {
                gameObject.SetActive(false);
            }
            if (!PlayerPrefs.HasKey(achievementName[i]) && notJustDeactivate)
            {
                events.Invoke();
                break;
            }
        }
    }
}
