/*
 * Asset holding one conversation: its talkers, the text, the talker names used in it and their
 * separator.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Scriptable Object/Talk Content"), fileName = ("New Talk Content"))]
public class TalkContent : ScriptableObject {
    public CharacterInfo[] talkers;
    [TextArea]
    public string content;
    public string[] talkerNameInContent;
    public string markBetweenNameAndWords;
}
