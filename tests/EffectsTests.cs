using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsTests : HostTest, System.IDisposable
{
    public void Dispose() { ExternalEffectAux.currentBloomPriority = 0; }

    static AnimationCurve C(float a, float b) { return new AnimationCurve(new Keyframe(0, a), new Keyframe(1, b)); }

    static string F(params float[] v) { return string.Join(" ", v.Select(x => x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture))); }

    static T Cam<T>() where T : Component { return Camera.main.GetComponent<T>(); }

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

    static Player APlayer()
    {
        Stage.Border();
        return Object.Instantiate(Stage.Ixya().body).GetComponent<Player>();
    }

    [Fact]
    public void ScreenEffectsFollowTheirCurves()
    {
        ExternalEffectAux aux = Aux();
        Player p = APlayer();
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
        Assert.Equal("2 0.5 1 0.5 1 1.5 0.75 0.75", F(aux.blur.blurSize, Cam<MotionBlur>().blurAmount, Cam<BloomOptimized>().intensity,
            aux.fullScreen.color.a, aux.fullScreen.color.r, Cam<NoiseAndScratches>().grainIntensityMax, e.GetComponent<AudioSource>().volume, Time.timeScale));
        Assert.True(aux.fullScreen.sprite == e.fullScreenSpriteChange && Camera.main.transform.position != Vector3.zero && aux.blur.enabled);
        Assert.False(Cam<NoiseAndScratches>().enabled);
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

    [Fact]
    public void PauseStopsTimeAndTheEffectsHoldIt()
    {
        ExternalEffectAux aux = Aux();
        new GameObject("Pause").AddComponent<PauseController>();
        Effect(4).gameObject.SetActive(true);
        Host.Run(0.2f);
        Input.SetButton("Cancel", true);
        Host.Frame();
        float held = aux.blur.blurSize;
        Host.Run(0.4f);
        Assert.True(PauseController.isPause && Time.timeScale == 0 && aux.blur.blurSize == held);
        Input.SetButton("Cancel", false);
        Host.Frame();
        Input.SetButton("Cancel", true);
        Host.Run(0.2f);
        Assert.False(PauseController.isPause);
        Assert.True(aux.blur.blurSize > held + 0.7f);
        Assert.Equal(1 - aux.blur.blurSize / 8, Time.timeScale, 3);
        NoErrors();
    }

    public class Shadow : MonoBehaviour { public static Shadow last; void OnEnable() { last = this; } }

    [Fact]
    public void MotionHelpersAnimateFollowScrollAndDie()
    {
        Player p = APlayer();
        GameObject a = Stage.Inactive("A", new GameObject("Parent").transform);
        a.transform.parent.position = a.transform.localPosition = new Vector3(1, 1);
        AudioSource au = a.AddComponent<AudioSource>();
        SpriteRenderer sr = a.AddComponent<SpriteRenderer>();
        AutoAnimationSimple an = a.AddComponent<AutoAnimationSimple>();
        an.position = an.xScale = C(0, 2);
        an.moveAngle = 90;
        an.alphaType = AutoAnimationSimple.AlphaType.Sprite;
        an.alpha = an.audioVolumeCurve = C(1, 0);
        an.rotationAngle = 90;
        an.randomStartAngle = an.randomStartSprite = true;
        an.spriteGroup = new[] { new Sprite(), new Sprite() };
        an.timeBeforeSelfDeactivate = 1.5f;
        GameObject b = Stage.Inactive("B");
        b.AddComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
        AutoAnimationSimple bn = b.AddComponent<AutoAnimationSimple>();
        bn.isAbsolute = true;
        bn.velocityCurve = C(5, 10);
        bn.AddPosition(0, new Vector3(1, 1));
        bn.AddPosition(1, new Vector3(3, 5));
        bn.AddPosition(0, new Vector3(2, 2));
        AutoDestroy d = new GameObject("D").AddComponent<AutoDestroy>();
        d.justDeactivate = true;
        d.delay = 0.5f;
        GameObject o = Stage.Inactive("O");
        AutoDestroy od = o.AddComponent<AutoDestroy>();
        od.destroyWhenEnabled = false;
        od.destroyWhenOutOfMap = od.destroyWhenSoundEnd = true;
        o.AddComponent<AudioSource>().clip = AudioClip.Create("c", 1000, 1, 1000, false);
        Follow f = new GameObject("F").AddComponent<Follow>();
        f.autoFindPlayerAsTarget = true;
        f.verticalOffset = 9;
        f.isSmoothMove = false;
        TrackBlink tb = new GameObject("TB").AddComponent<TrackBlink>();
        tb.autoFindPlayer = true;
        tb.transform.position = new Vector3(8, 4);
        BgScroll bg = new GameObject("Bg").AddComponent<BgScroll>();
        bg.transform.localScale = new Vector3(2, 2, 1);
        bg.scrollAngleFromLeft = 90;
        bg.scrollSpeed = 10;
        bg.maxScrollDistance = 3;
        GameObject dash = Stage.Inactive("Dash");
        dash.AddComponent<SpriteRenderer>().flipX = true;
        DashShadowController ds = dash.AddComponent<DashShadowController>();
        ds.parentSprite = Stage.Child<SpriteRenderer>(dash, "Body");
        ds.parentSprite.sprite = new Sprite();
        ds.spawn = Host.Prefab("Shadow");
        ds.spawn.AddComponent<SpriteRenderer>();
        ds.spawn.AddComponent<Shadow>();
        ds.color = new Color(0, 0, 1, 0.5f);
        a.SetActive(true);
        b.SetActive(true);
        o.SetActive(true);
        o.GetComponent<AudioSource>().Play();
        dash.SetActive(true);
        float z = a.transform.localEulerAngles.z;
        Assert.True(z != 0 && sr.sprite);
        Host.Run(0.52f);
        Assert.Equal(F(1, 2, 1, 0.5f, 0.5f, z + 45, 2.5f, 3.5f, 7.5f, 0, 5, 5.2f), F(a.transform.localPosition.x, a.transform.localPosition.y, a.transform.localScale.x,
            sr.color.a, au.volume, a.transform.localEulerAngles.z, b.transform.position.x, b.transform.position.y,
            b.GetComponent<Rigidbody2D>().velocity.magnitude, f.transform.position.x, f.transform.position.y, bg.transform.position.y));
        SpriteRenderer sh = Shadow.last.GetComponent<SpriteRenderer>();
        Assert.True(!d.gameObject.activeSelf && o && sh.sprite == ds.parentSprite.sprite && sh.color.a == 0.5f && sh.flipX);
        an.Pause(true);
        Host.Run(0.2f);
        Assert.Equal(2, a.transform.localPosition.y, 3);
        Assert.Equal(1.2f, bg.transform.position.y, 3);
        an.Pause(false);
        an.ReversePlay();
        Host.Run(0.28f);
        Assert.Equal(2.48f, a.transform.localPosition.y, 3);
        Assert.False(o);
        Host.Run(1.5f);
        Assert.False(an.enabled);
        Assert.True(Mathf.Abs(tb.transform.position.x) < 3.1f && Mathf.Abs(tb.transform.position.y) < 1.1f);
        NoErrors();
    }
}
