/*
 * Builds one button per entry in musicList and plays the chosen track through bgmPlayer, showing
 * its name and introduction. Locked entries show and play lockedMusic instead. The stop button
 * toggles between ending and restarting playback through the BgmPlayer component on the same
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicRoom : MonoBehaviour {

    public List<MusicInfo> musicList;
    public GameObject musicButton;
    public Transform musicButtonGroup;

    public AudioSource bgmPlayer;
    public Text musicNameText;
    public Text musicIntroText;
    public Text stopButtonText;

    public MusicInfo originalMusic;
    public MusicInfo lockedMusic;
	// Use this for initialization
	void Start () {
        for(int i = 0; i < musicList.Count; i++)
        {
            MusicInfo mi = musicList[i];
            // An entry counts as unlocked if its flag is set or a PlayerPrefs key named by its
            // Unlocker exists; otherwise both the label and the click action use lockedMusic.
            if (!mi.unlocked && !PlayerPrefs.HasKey(mi.Unlocker))
            {
                mi = lockedMusic;
            }
            GameObject newButton = Instantiate(musicButton, musicButtonGroup);
            newButton.GetComponentInChildren<Text>().text = mi.musicName;
            newButton.SetActive(true);
            // mi is declared inside the loop, so each lambda captures its own entry rather than
            // the last one.
            newButton.GetComponent<Button>().onClick.AddListener(() => ClickMusicButton(mi));
        }
        // The room opens playing originalMusic.
        ClickMusicButton(originalMusic);
    }
	
    public void ClickMusicButton(MusicInfo mi)
    {
        bgmPlayer.clip = mi.music;
        // Rewinding to zero makes each click start the track from its beginning.
        bgmPlayer.time = 0f;
        bgmPlayer.GetComponent<BgmPlayer>().Restart();
        stopButtonText.text = "- PAUSE -";
        musicNameText.text = mi.musicName;
        musicIntroText.text = mi.introduction;
    }

    public void ClickStopButton()
    {
        if(bgmPlayer.isPlaying)
        {
            bgmPlayer.GetComponent<BgmPlayer>().End();
            stopButtonText.text = "- PLAY -";
        }
        else
        {
            bgmPlayer.GetComponent<BgmPlayer>().Restart();
            stopButtonText.text = "- PAUSE -";
        }

    }
}
