/*
 * Checks screen effects against their curves, pause against those effects, and the motion helper
 * components. Aux sets up a camera carrying every effect component that ExternalEffectAux drives,
 * with the full-screen sprite starting at its original. Effect gives an inactive ExternalEffect
 * with blur and time-scale curves. Dispose resets the static bloom priority.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsTests : HostTest, System.IDisposable
{
    /// <summary>
    /// The bloom priority is static, so one test's value would otherwise carry into the next.
    /// </summary>
    public void Dispose() { ExternalEffectAux.currentBloomPriority = 0; }

    /// <summary>
    /// Keyframe(time, value) gives flat tangents, so the value at 0.5 is exactly (a + b) / 2. Other
    /// times are not linear.
    /// </summary>
    static AnimationCurve Curve(float a, float b) { return new AnimationCurve(new Keyframe(0, a), new Keyframe(1, b)); }

    /// <summary>
    /// Rounds to at most two decimals using the invariant culture, so 2.0 prints "2" in any locale.
    /// </summary>
    static string Format(params float[] v) { return string.Join(" ", v.Select(x => x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture))); }

    static ExternalEffectAux Aux()
    {
        GameObject cam = Stage.Camera();
        foreach (System.Type t in new[] { typeof(Vibrate), typeof(MotionBlur), typeof(BloomOptimized), typeof(NoiseAndScratches) }) cam.AddComponent(t);
        ExternalEffectAux aux = cam.AddComponent<ExternalEffectAux>(); aux.blur = cam.AddComponent<BlurOptimized>();
        (aux.fullScreen = Stage.Child<SpriteRenderer>(cam, "FullScreen")).sprite = aux.fullScreenOriginal = new Sprite();
        return aux;
    }

    static ExternalEffect Effect()
    {
        ExternalEffect e = Stage.Inactive("Effect").AddComponent<ExternalEffect>();
        e.blurMove = e.unscaled = true; e.blurCurve = Curve(0, 4); e.timeScaleCurve = Curve(1, 0.5f);
        return e;
    }

    [Fact]
    public void ScreenEffectsFollowTheirCurves()
    {
        ExternalEffectAux aux = Aux(); Stage.Border();
        Player p = Object.Instantiate(Stage.Ixya().body).GetComponent<Player>();
        ExternalEffect e = Effect(), low = Effect();
        e.motionBlur = e.bloomMove = e.fullScreenEffect = e.noise = low.bloomMove = true; low.blurMove = false;
        e.motionBlurCurve = e.fullScreenAlphaCurve = e.audioVolumeCurve = Curve(1, 0);
        // Two effects drive bloom. e has priority 1 and a curve up to 2, while low's curve rises
        // to 3.
        e.bloomCurve = Curve(0, 2); low.bloomCurve = e.noiseCurve = Curve(0, 3); e.bloomPriority = 1;
        e.fullScreenSpriteChange = new Sprite(); e.fullScreenColor = new Color(1, 0, 0);
        e.cameraVibrateTime = e.playerInvicibleTime = 1; AudioSource au = e.gameObject.AddComponent<AudioSource>();
        e.gameObject.SetActive(true); low.gameObject.SetActive(true); Host.Run(0.5f);
        // At 0.5 seconds each curve is at its midpoint. The bloom reads 1 (from 0→2), not 1.5
        // (from 0→3), which shows the higher-priority effect wins. Time scale is 0.75, halfway
        // from 1 to 0.5.
        Assert.Equal("2 0.5 1 0.5 1 1.5 0.5 0.75", Format(aux.blur.blurSize, aux.GetComponent<MotionBlur>().blurAmount, aux.GetComponent<BloomOptimized>().intensity,
            aux.fullScreen.color.a, aux.fullScreen.color.r, aux.GetComponent<NoiseAndScratches>().grainIntensityMax, au.volume, Time.timeScale));
        Assert.True(aux.fullScreen.sprite == e.fullScreenSpriteChange && Camera.main.transform.position != Vector3.zero && aux.blur.enabled);
        // The player is still inside the one-second invincibility the effect grants, so 100 damage
        // leaves hp at maximum.
        p.DealDamage(100); Host.Run(0.6f);
        Assert.True(aux.fullScreen.sprite == aux.fullScreenOriginal && p.hp == p.hpMax);
        // After ReversePlay the blur runs back down its curve. Blur size is 3.2 after 0.2 seconds.
        e.ReversePlay(); Host.Run(0.2f); Assert.Equal(3.2f, aux.blur.blurSize, 3);
        // Once the reversed run ends, blur is off and the camera's vibration leaves it back at the
        // origin.
        Host.Run(1); Assert.True(!aux.blur.enabled && Camera.main.transform.position == Vector3.zero);
        NoErrors();
    }

    [Fact]
    public void PauseStopsTimeAndTheEffectsHoldIt()
    {
        ExternalEffectAux aux = Aux();
        new GameObject("Pause").AddComponent<PauseController>(); Effect().gameObject.SetActive(true);
        Host.Run(0.2f); Input.SetButton("Cancel", true); Host.Frame();
        float held = aux.blur.blurSize; Host.Run(0.4f);
        // While paused, time scale is 0 and blur size stays at its value from the moment of
        // pausing.
        Assert.True(PauseController.isPause && Time.timeScale == 0 && aux.blur.blurSize == held);
        // Cancel is released for a frame and pressed again, so it reads as a new press that
        // unpauses.
        Input.SetButton("Cancel", false); Host.Frame(); Input.SetButton("Cancel", true); Host.Run(0.2f);
        Assert.True(!PauseController.isPause && aux.blur.blurSize > held + 0.7f);
        NoErrors();
    }

    /// <summary>
    /// Holds the most recently enabled Shadow, which lets the test find the copy that
    /// DashShadowController spawned.
    /// </summary>
    public class Shadow : MonoBehaviour { public static Shadow last; void OnEnable() { last = this; } }

    [Fact]
    public void MotionHelpersAnimateFollowScrollAndDie()
    {
        Stage.Border(); Object.Instantiate(Stage.Ixya().body);
        GameObject a = Stage.Inactive("A", new GameObject("Parent").transform), b = Stage.Inactive("B"), dash = Stage.Inactive("Dash");
        a.transform.parent.position = a.transform.localPosition = new Vector3(1, 1);
        AudioSource au = a.AddComponent<AudioSource>(); SpriteRenderer sr = a.AddComponent<SpriteRenderer>();
        AutoAnimationSimple an = a.AddComponent<AutoAnimationSimple>();
        an.position = an.xScale = Curve(0, 2); an.alpha = an.audioVolumeCurve = Curve(1, 0); an.moveAngle = an.rotationAngle = 90;
        an.alphaType = AutoAnimationSimple.AlphaType.Sprite; an.randomStartAngle = an.randomStartSprite = true;
        an.spriteGroup = new[] { new Sprite(), new Sprite() }; an.timeBeforeSelfDeactivate = 1.5f;
        AutoAnimationSimple bn = b.AddComponent<AutoAnimationSimple>(); bn.isAbsolute = true; bn.xScale = Curve(0, 2);
        // The asserted (2.5, 3.5) lies halfway between (2, 2) and (3, 5), which shows the second
        // key at time 0 replaced (1, 1).
        bn.AddPosition(0, new Vector3(1, 1)); bn.AddPosition(1, new Vector3(3, 5)); bn.AddPosition(0, new Vector3(2, 2));
        AutoDestroy d = new GameObject("D").AddComponent<AutoDestroy>(); d.justDeactivate = true; d.delay = 0.5f;
        Follow f = new GameObject("F").AddComponent<Follow>(); f.autoFindPlayerAsTarget = true; f.verticalOffset = 9; f.isSmoothMove = false;
        BgScroll bg = new GameObject("Bg").AddComponent<BgScroll>(); bg.transform.localScale = Vector3.one * 2;
        bg.scrollAngleFromLeft = 90; bg.scrollSpeed = 10; bg.maxScrollDistance = 3;
        dash.AddComponent<SpriteRenderer>().flipX = true; DashShadowController ds = dash.AddComponent<DashShadowController>();
        (ds.parentSprite = Stage.Child<SpriteRenderer>(dash, "Body")).sprite = new Sprite();
        (ds.spawn = Host.Prefab("Shadow")).AddComponent<SpriteRenderer>(); ds.spawn.AddComponent<Shadow>();
        foreach (GameObject g in new[] { a, b, dash }) g.SetActive(true);
        // randomStartAngle and randomStartSprite have already taken effect on enable.
        float z = a.transform.localEulerAngles.z; Assert.True(z != 0 && sr.sprite); Host.Run(0.52f);
        Assert.Equal(Format(2, 1, 0.5f, 0.5f, z + 45, 2.5f, 3.5f, 1, 5, 5.2f), Format(a.transform.localPosition.y, a.transform.localScale.x, sr.color.a, au.volume,
            a.transform.localEulerAngles.z, b.transform.position.x, b.transform.position.y, b.transform.localScale.x, f.transform.position.y, bg.transform.position.y));
        SpriteRenderer sh = Shadow.last.GetComponent<SpriteRenderer>();
        Assert.True(!d.gameObject.activeSelf && sh.sprite == ds.parentSprite.sprite && sh.flipX);
        // Pausing the animation holds its y at 2 while the background scroll keeps changing.
        an.Pause(true); Host.Run(0.2f); Assert.Equal("2 1.2", Format(a.transform.localPosition.y, bg.transform.position.y));
        // Reverse play brings the animated y back to 2.48 after 0.28 seconds.
        an.Pause(false); an.ReversePlay(); Host.Run(0.28f); Assert.Equal("2.48", Format(a.transform.localPosition.y));
        // timeBeforeSelfDeactivate of 1.5 seconds has passed, so the component has switched itself
        // off.
        Host.Run(1.5f); Assert.False(an.enabled);
        NoErrors();
    }
}
