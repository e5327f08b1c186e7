/*
 * Keeps one persistent manager across scenes. The first instance to be enabled becomes current,
 * and later duplicates destroy themselves. It copies the inspector difficulty of 1 to 3 into a
 * static value, spawns the player prefab, and controls background music on its own AudioSource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public GameObject character;
    public static GameManager current;
    public static SceneType sceneType;
    public static string StartScene = "SceneStart";
    public static int currentDifficulty = 2;
    [Range(1, 3)]public int adjustDifficulty = 1;
    private int ad;
    private static string nextSceneName;

    public enum SceneType
    {
        story , random
    }
	void Start ()
    {
        DontDestroyOnLoad(this.gameObject);
	}

    void OnEnable()
    {
        ad = this.adjustDifficulty;
        // Because OnEnable runs before Start, a duplicate is destroyed before it can call
        // DontDestroyOnLoad.
        if (current == null)
        {
            current = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
        currentDifficulty = adjustDifficulty;
    }

    public GameObject CreatePlayer()
    {
        return Instantiate(this.character);
    }

    public void PlayBgm(AudioClip a = null)
    {
        // Requires an AudioSource on this same object.
        AudioSource bgmAudio =  this.GetComponent<AudioSource>();
        if (a == null)
        {
            bgmAudio.UnPause();
            return;
        }
        bgmAudio.Stop();
        bgmAudio.clip = a;
        bgmAudio.Play();
    }

    public void PauseBgm()
    {
        AudioSource bgmAudio = this.GetComponent<AudioSource>();
        bgmAudio.Pause();
    }
    public static int GetDifficultyForUse()
    {
        // Converts the 1-based difficulty to 0-based, so 2 becomes 1.
        return GameManager.currentDifficulty - 1;
    }
}
