using UnityEngine;
using UnityEngine.UI;

public class ChapterInfoLoader : MonoBehaviour
{
    [Header("Scene Info")]
    public ChapterInfo chapterInfo;

    public Text chapterNameText;

    public Text chapterIntroText;

    public Image circle;

    public AudioSource bgm;

    public Talk startTalk;

    public Talk endTalk;

    public SceneLoader sceneLoader;

    /// <summary>
    /// The text, sprite and clip are rewritten on every enable. Changes to chapterInfo therefore
    /// show the next time this object is enabled.
    /// </summary>
    void OnEnable()
    {
        chapterNameText.text = chapterInfo.chapterName;
        chapterIntroText.text = chapterInfo.introduction;
        circle.sprite = chapterInfo.GetBossInfoForCurrentPlayer().circle;
        bgm.clip = chapterInfo.themeMusic;
        sceneLoader.sceneName = chapterInfo.GetNextSceneForCurrentPlayer();
        startTalk.talkContent = chapterInfo.GetStartTalkContentForCurrentPlayer();
        endTalk.talkContent = chapterInfo.GetEndTalkContentForCurrentPlayer();
    }

    /// <summary>
    /// Spawns the current player's boss body at bossAppearPosition with no rotation.
    /// </summary>
    public void CreateBossFake()
    {
        var body = Instantiate(chapterInfo.GetBossInfoForCurrentPlayer().body, chapterInfo.bossAppearPosition, Quaternion.identity);
        // Bodies without an Enemy component are spawned without invincibility.
        if(body.GetComponent<Enemy>() != null)
        {
            body.GetComponent<Enemy>().SetInvicible(100000000);
        }
    }

}
