/*
 * Asset describing one circuit: its name, intro text, lastTime value, owning CharacterInfo, and
 * circle and body prefabs.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Scriptable Object/Circuit Info"), fileName = ("New Circuit"))]
public class CircuitInfo : ScriptableObject {
    public string circuitName;
    [TextArea]
    public string introduction;
    public float lastTime;
    public CharacterInfo owner;
    public GameObject circle;
    public GameObject body;
}
