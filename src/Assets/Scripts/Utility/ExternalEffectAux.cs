using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Camera-side holder for the fullscreen overlay and the bloom priority shared by every
/// ExternalEffect. It also turns the blur effect off while its size is near zero.
/// </summary>
public class ExternalEffectAux : MonoBehaviour {

    public SpriteRenderer fullScreen;
    public Sprite fullScreenOriginal;
    public Image fullScreenFore;
    public UnityStandardAssets.ImageEffects.BlurOptimized blur;
    [HideInInspector]
    public static int currentBloomPriority;

    void Update()
    {
        if (blur)
        {
            // A blur size of 0.01 or less disables the component, not just setting it to zero
            // strength.
            blur.enabled = blur.blurSize > 0.01f;
        }
    }
}
