/*
 * Records achievements as PlayerPrefs keys whose mere presence marks them earned. A key can carry
 * the selected character's name as a suffix, and the whole store can be wiped.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public void RegisterAchievement(string achievementName)
    {
        // Writes and saves only when the key is absent, so repeat calls change nothing.
        if (!PlayerPrefs.HasKey(achievementName))
        {
            PlayerPrefs.SetInt(achievementName, 1);
            PlayerPrefs.Save();
        }
    }

    public void RegisterAchievementAddName(string achievementName)
    {
        if (!Player.current)
        {
            return;
        }
        string name = CharacterSelection.currentSelectedCharacterInfo.characterName;
        // Appending the character name gives each character its own key for the same achievement.
        if (!PlayerPrefs.HasKey(achievementName + name))
        {
            PlayerPrefs.SetInt(achievementName + name, 1);
            PlayerPrefs.Save();
        }
    }

    public void ClearRecord()
    {
        // Removes every PlayerPrefs key, including ones other scripts write.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
