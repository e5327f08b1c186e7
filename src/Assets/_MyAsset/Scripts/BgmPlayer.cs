/*
 * Plays music that survives scene loads and keeps one player at a time in the static current. A
 * newly enabled player with a different clip replaces the old one, while one with the same clip
 * destroys itself so the track keeps playing unbroken. Update handles fade-in, the fade-out after
 * End, and ties pitch to Time.timeScale.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class BgmPlayer : MonoBehaviour {
    [Header("Bgm Playing Option")]
    public float startTime;
    public bool fadeIn = true;
    public float endTime = 2;

    private static BgmPlayer current;
    private bool isEnding;
    private bool isStarting;
    private float originalVolume;
    private AudioSource sound;

    void OnEnable()
    {
        DontDestroyOnLoad(this.gameObject);
        sound = this.GetComponent<AudioSource>();
        
        if (current)
        {
            if(current.sound.clip != sound.clip)
            {
                Destroy(current.gameObject);
                current = this;
            }
            else
            {
                Destroy(this.gameObject);
                return;
            }
        }
        else
        {
            current = this;
        }

        this.originalVolume = sound.volume;
        if (fadeIn)
        {
            sound.volume = 0;
        }
        sound.Play();
        isStarting = true;
        sound.time = startTime;
        current = this;
    }
    void Update()
    {
        //Fade In.
        if (isStarting && fadeIn)
        {
            // Raises volume by originalVolume/endTime per second, so the fade takes about endTime
            // seconds; e.g. volume 0.5 with endTime 2 gives 0.25 per second.
            sound.volume += (originalVolume / endTime) * Time.deltaTime;
            if(sound.volume >= originalVolume)
            {
                isStarting = false;
            }
        }

        //End BGM
        if (isEnding)
        {
            // The IsInvoking check schedules EndAux only once, so the clip pauses endTime seconds
            // after the fade-out begins.
            if (!this.IsInvoking()) Invoke("EndAux", endTime);
            sound.volume -= (1 / endTime) * Time.deltaTime;
        }

        //TimeScale
        sound.pitch = Time.timeScale;
    }
    void EndAux()
    {
        sound.Pause();
        isEnding = false;
    }

    public void End()
    {
        this.isEnding = true;
    }
   
    public void StopCurrentBgm()
    {
        if (!current) return;
        current.sound.Stop();
    }
    public void Restart()
    {
        this.isEnding = false;
        // Cancels a pending EndAux so a fade-out already in progress cannot pause the restarted
        // music.
        this.CancelInvoke();
        this.sound.volume = originalVolume;
        this.sound.Play();
    }

    public void ContinueCurrentBgm()
    {
        if (!current) return;
        if(!current.sound.isPlaying) current.sound.Play();
    }
    public void RestartCurrentBgm()
    {
        if (!current) return;
        current.sound.time = 0;
        if (!current.sound.isPlaying) current.sound.Play();
    }
}
