/*
 * Asset for one music room track, playable when unlocked is set or a PlayerPrefs key named by
 * Unlocker exists.
 */
using UnityEngine;

[CreateAssetMenu(menuName =("Scriptable Object/Music Info"), fileName = ("New Music Info"))]
public class MusicInfo : ScriptableObject {
    public string musicName;
    [TextArea]
    public string introduction;
    public AudioClip music;
    public string Unlocker;
    public bool unlocked;
}
