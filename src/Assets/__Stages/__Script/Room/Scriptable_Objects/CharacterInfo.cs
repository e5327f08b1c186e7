/*
 * Asset holding a selectable character's display data, theme music, circuits and body prefab, plus
 * an unlocker name and an unlocked flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Scriptable Object/Character Info"), fileName = ("New Character"))]
public class CharacterInfo : ScriptableObject {
    public string characterName;
    public Sprite image;
    [Multiline]
    public string introduction;
    public AudioClip themeMusic;
    public Color circleColor = Color.white;
    public CircuitInfo[] circuitGroup;
    public Sprite circle;
    public GameObject body;
    public string unlocker;
    public bool unlocked;
}
