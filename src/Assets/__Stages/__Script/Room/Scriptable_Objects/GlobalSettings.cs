/*
 * Holds three game-wide toggles as statics, loaded from PlayerPrefs when the asset is enabled and
 * written back by each setter. Values are stored as 1 or 0; a missing key reads as 0, so each
 * toggle defaults to off.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalSettings", menuName = "Scriptable Object/Global Settings")]
public class GlobalSettings : ScriptableObject
{
    public static bool enjoyMode;
    public static bool oneShotKill;
    public static bool noDamageBetweenBullet;

    void OnEnable()
    {
        enjoyMode = PlayerPrefs.GetInt("EnjoyMode") == 1;
        oneShotKill = PlayerPrefs.GetInt("OneShotKill") == 1;
        noDamageBetweenBullet = PlayerPrefs.GetInt("NoDamageBetweenBullet") == 1;
    }

    /// <summary>
    /// Sets the static and the stored preference together, so the next load sees the same value.
    /// </summary>
    public static void SetEnjoyMode(bool on)
    {
        enjoyMode = on;
        PlayerPrefs.SetInt("EnjoyMode", on ? 1 : 0);
    }

    public static void SetOSK(bool on)
    {
        oneShotKill = on;
        PlayerPrefs.SetInt("OneShotKill", on ? 1 : 0);
    }

    public static void SetNDBB(bool on)
    {
        noDamageBetweenBullet = on;
        PlayerPrefs.SetInt("NoDamageBetweenBullet", on ? 1 : 0);
    }
}
