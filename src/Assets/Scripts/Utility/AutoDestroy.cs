/*
 * Removes or deactivates its object on one of four conditions. A timer counts up to delay, started
 * on enable or on Start. The object also goes when its AudioSource is within 0.1 seconds of its
 * clip's end, or when it leaves the map border. AutoDestroyAux does the removal. With
 * justDeactivate it only disables the object and resets the timer, so the object can be reused.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public bool destroyWhenEnabled = true;
    public bool destroyWhenStart;

    public float delay = 1.5f;
    public bool destroyWhenOutOfMap;
    public bool destroyWhenSoundEnd;

    public bool justDeactivate;

    float clock;
    AudioSource sound;
    bool isDieStarted;
    BorderManager borderManager;

    public bool isAwayFromParent;

    void Start()
    {
        if (isAwayFromParent)
        {
            // This keeps the object's world position while detaching it, so it no longer follows
            // its former parent.
            transform.parent = null;
        }
        if (destroyWhenStart)
        {
            isDieStarted = true;
        }
    }

    void OnEnable()
    {
        clock = 0;

        if (destroyWhenEnabled)
        {
            isDieStarted = true;
        }

        sound = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (isDieStarted)
        {
            // This uses scaled time. With the default delay of 1.5, removal happens 1.5 game
            // seconds after the timer starts.
            clock += Time.deltaTime;

            if (clock >= delay)
            {
                AutoDestroyAux();
            }
        }

        if (destroyWhenSoundEnd)
        {
            if (sound && sound.isPlaying)
            {
                // This needs a playing AudioSource with a clip. The object goes at or after 0.1
                // seconds before the clip ends.
                if (sound.time >= sound.clip.length - 0.1f)
                {
                    AutoDestroyAux();
                }

            }
        }

        if (destroyWhenOutOfMap)
        {
            if (!BorderManager.current.mapBorder.IsInBorder(gameObject))
            {
                AutoDestroyAux();
            }
        }

    }

    void AutoDestroyAux()
    {
        // The flag and clock are reset so that a deactivated object re-enabled later restarts its
        // timer only if OnEnable or Start sets the flag again.
        isDieStarted = false;
        clock = 0f;
        if (justDeactivate)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
