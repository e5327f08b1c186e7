/*
 * Plays one timed screen effect from curves, measured from the moment the component is enabled. On
 * enable it can start a camera shake, grant the player invincibility and claim bloom priority.
 * Each frame the clock value is fed into the chosen curves. These drive the main camera's blur,
 * motion blur, bloom, fullscreen overlay, noise, this object's audio volume and the global time
 * scale. ExternalEffectAux on the camera holds the overlay renderer and the shared bloom priority.
 */
using UnityEngine;

public class ExternalEffect : MonoBehaviour
{
    public float cameraVibrateTime;

    public bool blurMove;
    public AnimationCurve blurCurve;

    public bool bloomMove;
    public AnimationCurve bloomCurve;
    public int bloomPriority = 0;

    public bool motionBlur;
    public AnimationCurve motionBlurCurve;

    public bool fullScreenEffect;
    public Sprite fullScreenSpriteChange;
    public float fullScreenSpriteChangeTime = 1f;
    public Color fullScreenColor;
    public AnimationCurve fullScreenAlphaCurve;

    public bool noise;
    public AnimationCurve noiseCurve;

    public AnimationCurve audioVolumeCurve;

    public AnimationCurve timeScaleCurve;

    public float playerInvicibleTime;

    public bool unscaled;

    float clock;

	void OnEnable ()
    {
        //init
        clock = 0f;

        //vibrate
        if (cameraVibrateTime > 0)
        {
            Camera.main.GetComponent<Vibrate>().StartVibrate(cameraVibrateTime);
        }

        if (playerInvicibleTime > 0 && Player.current != null)
        {
            Player.current.SetInvicible(playerInvicibleTime, false);
        }

        // Only a higher priority raises the shared value. For example, if an effect at priority 2
        // is running, a later effect at priority 1 leaves the value at 2.
        if(bloomMove && bloomPriority > ExternalEffectAux.currentBloomPriority)
        {
            ExternalEffectAux.currentBloomPriority = bloomPriority;
        }
    }
	
	void Update ()
    {
        // Unscaled time is used only while the game is not paused, so an unscaled effect does not
        // advance during a pause.
        clock += (unscaled && !PauseController.isPause) ? Time.unscaledDeltaTime : Time.deltaTime;

        //blur
        if (blurMove)
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = blurCurve.Evaluate(clock);
        }

        //motion blur
        if (motionBlur)
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>().blurAmount = motionBlurCurve.Evaluate(clock);
        }

        //Bloom
        if (bloomMove && bloomPriority >= ExternalEffectAux.currentBloomPriority)
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().intensity = bloomCurve.Evaluate(clock);
        }

        //fullScreenEffect
        if (fullScreenEffect)
        {
            // The RGB comes from fullScreenColor, and only the alpha follows the curve.
            Camera.main.GetComponent<ExternalEffectAux>().fullScreen.color =
                new Color(fullScreenColor.r, fullScreenColor.g, fullScreenColor.b, fullScreenAlphaCurve.Evaluate(clock));

            if(Camera.main.GetComponent<ExternalEffectAux>().fullScreen.sprite != fullScreenSpriteChange && fullScreenSpriteChange)
            {
                Camera.main.GetComponent<ExternalEffectAux>().fullScreen.sprite = fullScreenSpriteChange;
            }

            // Once clock passes fullScreenSpriteChangeTime, this reset runs after the swap above
            // on every frame. From then on the original sprite is shown, and the replacement shows
            // only before that time.
            if(fullScreenSpriteChange && clock > fullScreenSpriteChangeTime)
            {
                Camera.main.GetComponent<ExternalEffectAux>().fullScreen.sprite
                        = Camera.main.GetComponent<ExternalEffectAux>().fullScreenOriginal;
            }
        }

        //noise
        if (noise)
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>().grainIntensityMax = noiseCurve.Evaluate(clock);
        }

        //audioVolume
        if (audioVolumeCurve.keys.Length > 1)
        {
            GetComponent<AudioSource>().volume = audioVolumeCurve.Evaluate(clock);
        }

        //timescale
        if (timeScaleCurve.keys.Length > 1 && !PauseController.isPause)
        {
            Time.timeScale = timeScaleCurve.Evaluate(clock);
        }
        //pause
        if (PauseController.isPause)
        {
            Time.timeScale = 0;
        }
        
    }

    /// <summary>
    /// Only the blur, motion blur and bloom curves are reversed. The overlay, noise, volume and
    /// time-scale curves play as before.
    /// </summary>
    public void ReversePlay()
    {
        blurCurve = new AnimationCurve(Stg.General.KeyframeReverse(blurCurve.keys));
        motionBlurCurve = new AnimationCurve(Stg.General.KeyframeReverse(motionBlurCurve.keys));
        bloomCurve = new AnimationCurve(Stg.General.KeyframeReverse(bloomCurve.keys));

        // Turning the component off and on reruns OnEnable. This resets clock to 0 and repeats the
        // shake, invincibility and bloom priority steps.
        enabled = false;
        enabled = true;
    }
}
