using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsTests : HostTest, System.IDisposable
{
    public void Dispose() { ExternalEffectAux.currentBloomPriority = 0; }

    static AnimationCurve C(float a, float b) { return new AnimationCurve(new Keyframe(0, a), new Keyframe(1, b)); }

    static ExternalEffectAux Aux()
    {
        GameObject cam = Stage.Camera();
        cam.AddComponent<Vibrate>();
        cam.AddComponent<MotionBlur>();
        cam.AddComponent<BloomOptimized>();
        cam.AddComponent<NoiseAndScratches>();
        ExternalEffectAux aux = cam.AddComponent<ExternalEffectAux>();
        aux.blur = cam.AddComponent<BlurOptimized>();
        aux.fullScreen = Stage.Child<SpriteRenderer>(cam, "FullScreen");
        aux.fullScreenOriginal = aux.fullScreen.sprite = new Sprite();
        return aux;
    }

    static ExternalEffect Effect(float blurTo)
    {
        GameObject g = Stage.Inactive("Effect");
        g.AddComponent<AudioSource>();
        ExternalEffect e = g.AddComponent<ExternalEffect>();
        e.blurMove = e.unscaled = true;
        e.blurCurve = C(0, blurTo);
        e.timeScaleCurve = C(1, 0.5f);
        return e;
    }

    static T Cam<T>() where T : Component { return Camera.main.GetComponent<T>(); }

    [Fact]
    public void ScreenEffectsFollowTheirCurves()
    {
        ExternalEffectAux aux = Aux();
        Stage.Border();
        Player p = Object.Instantiate(Stage.Ixya().body).GetComponent<Player>();
        ExternalEffect e = Effect(4), low = Effect(4);
        e.motionBlur = e.bloomMove = e.fullScreenEffect = e.noise = low.bloomMove = true;
        low.blurMove = false;
        e.motionBlurCurve = e.fullScreenAlphaCurve = C(1, 0);
        e.bloomCurve = C(0, 2);
        low.bloomCurve = C(9, 9);
        e.bloomPriority = 1;
        e.fullScreenSpriteChange = new Sprite();
        e.fullScreenColor = new Color(1, 0, 0, 1);
        e.noiseCurve = C(0, 3);
        e.audioVolumeCurve = C(1, 0.5f);
        e.cameraVibrateTime = e.playerInvicibleTime = 1;
                GameObject scratch = Stage.Inactive("Scratch");
        scratch.AddComponent<ScratchController>().time = 0.3f;
        BlurControl bc = new GameObject("Blur").AddComponent<BlurControl>();
        bc.gameObject.AddComponent<SpriteRenderer>();
        e.gameObject.SetActive(true);
        low.gameObject.SetActive(true);
        scratch.SetActive(true);
        Host.Run(0.5f);
        bc.value = 30;
        Assert.Equal(new[] { 2, 0.5f, 1, 0.5f, 1, 1.5f, 0.5f, 0.75f, 0.75f, 1 }, new[] { aux.blur.blurSize, Cam<MotionBlur>().blurAmount,
            Cam<BloomOptimized>().intensity, aux.fullScreen.color.a, aux.fullScreen.color.r, Cam<NoiseAndScratches>().grainIntensityMax,
            Cam<NoiseAndScratches>().enabled ? 1 : 0.5f, e.GetComponent<AudioSource>().volume, Time.timeScale, aux.blur.enabled ? 1 : 0 }, new Tol());
        Assert.True(aux.fullScreen.sprite == e.fullScreenSpriteChange && Camera.main.transform.position != Vector3.zero);
        p.DealDamage(100);
        Host.Run(0.6f);
        Assert.True(aux.fullScreen.sprite == aux.fullScreenOriginal && p.hp == p.hpMax);
        Assert.Equal(20, bc.GetComponent<Renderer>().material.GetFloat("_blurSizeXY"));
        e.ReversePlay();
        Host.Run(0.2f);
        Assert.Equal(3.2f, aux.blur.blurSize, 3);
        Host.Run(1);
        Assert.False(aux.blur.enabled);
        NoErrors();
    }

    class Tol : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 1e-3f; }
        public int GetHashCode(float f) { return 0; }
    }
}
