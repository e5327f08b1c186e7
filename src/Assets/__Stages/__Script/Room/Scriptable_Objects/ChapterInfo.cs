/*
 * Asset describing a chapter, with per-character branches that override talks, boss and next
 * scene. Each getter takes the first branch whose characterName matches
 * CharacterSelection.currentSelectedCharacterInfo. It falls back to a chapter-level value when no
 * character is selected or no branch matches.
 */
using UnityEngine;

[CreateAssetMenu(menuName =("Scriptable Object/Chapter Info"), fileName = ("New Chapter Info"))]
public class ChapterInfo : ScriptableObject
{
    [System.Serializable]
    public class CharacterBranch
    {
        public string characterName;
        public TalkContent startTalk;
        public TalkContent endTalk;
        public CharacterInfo bossInfo;
        public string nextSceneName;
    }

    [Header("Chapter Introduction")]
    public string chapterName;
    [Multiline]
    public string introduction;
    public AudioClip themeMusic;
    public CharacterBranch[] characterBranch;
    public Vector2 bossAppearPosition;
    public TalkContent defaultTalk;
    public string nextSceneName;

    public TalkContent GetStartTalkContentForCurrentPlayer()
    {
        CharacterInfo ci = CharacterSelection.currentSelectedCharacterInfo;
        if(ci != null)
            foreach(CharacterBranch i in characterBranch)
            {
                if(i.characterName == ci.characterName)
                {
                    return i.startTalk;
                }
            }
        // Both the start talk and the end talk getters fall back to defaultTalk.
        return defaultTalk;
    }

    public TalkContent GetEndTalkContentForCurrentPlayer()
    {
        CharacterInfo ci = CharacterSelection.currentSelectedCharacterInfo;
        if (ci != null)
            foreach (CharacterBranch i in characterBranch)
            {
                if (i.characterName == ci.characterName)
                {
                    return i.endTalk;
                }
            }
        return defaultTalk;
    }

    public CharacterInfo GetBossInfoForCurrentPlayer()
    {
        CharacterInfo ci = CharacterSelection.currentSelectedCharacterInfo;
        if (ci != null)
            foreach (CharacterBranch i in characterBranch)
            {
                if (i.characterName == ci.characterName)
                {
                    return i.bossInfo;
                }
            }
        // Without a match the boss comes from the first branch, so characterBranch needs at least
        // one entry for this indexing to succeed.
        return characterBranch[0].bossInfo;
    }

    public string GetNextSceneForCurrentPlayer()
    {
        CharacterInfo ci = CharacterSelection.currentSelectedCharacterInfo;
        if (ci != null)
            foreach (CharacterBranch i in characterBranch)
            {
                // A matching branch with an empty nextSceneName is skipped, so lookup continues
                // through later branches and ends at the chapter-wide nextSceneName.
                if (i.characterName == ci.characterName && i.nextSceneName != string.Empty)
                {
                    return i.nextSceneName;
                }
            }
        return nextSceneName;
    }

}
