/*
 * Drives local position, scale, alpha, z rotation, Rigidbody2D speed and AudioSource volume from
 * AnimationCurves evaluated against a clock that restarts when the component is enabled. OnEnable
 * resets the clock and marks which curves have more than one key. It then starts StartAux, which
 * after a short wait captures the base position and scale. Update does nothing until that capture
 * is done. Position curves are offsets added to the base position, and scale curves are factors on
 * the base scale. ReversePlay and AddPosition rebuild curves at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoAnimationSimple : MonoBehaviour
{
    public enum AlphaType { Image, Sprite, Text }

    [HideInInspector]
    public bool xPositionMove;
    public AnimationCurve xPosition;
    [HideInInspector]
    public bool yPositionMove;
    public AnimationCurve yPosition;
    [HideInInspector]
    public bool positionMove;
    public float moveAngle;
    public AnimationCurve position;

    [HideInInspector]
    public bool xScaleMove;
    public AnimationCurve xScale;
    [HideInInspector]
    public bool yScaleMove;
    public AnimationCurve yScale;
    bool scaleMove;
    public AnimationCurve scale;

    [HideInInspector]
    public bool alphaMove;
    public AlphaType alphaType = AlphaType.Image;
    public AnimationCurve alpha;

    public float rotationAngle;
    public float randomRotateSpeed;

    public bool randomStartAngle;
    public AnimationCurve rotationCurve;

    public AnimationCurve velocityCurve;

    public bool randomStartSprite;
    public Sprite[] spriteGroup;

    public AnimationCurve audioVolumeCurve;

    public float timeBeforeSelfDeactivate;

    public bool unscaled;

    public bool isAbsolute;

    public bool test = false;

    public float insertTime = 0f;

    float clock = 0f;

    bool bugFixedStart;

    bool curveRotation;
    bool pause = false;

    /// <summary>
    /// Captured only while still zero, so a later re-enable keeps the first captured base instead
    /// of the displaced current position.
    /// </summary>
    Vector3 p; //original position
    Vector3 s; //original scale
    Color c;

    IEnumerator StartAux()
    {
        yield return new WaitForSeconds(0.02f);
        if(p == Vector3.zero)
        {
            p = transform.localPosition;
        }
        if (s == Vector3.zero)
        {
            s = transform.localScale;
        }
        // In absolute mode, curve values become the actual local position and the scale factors
        // apply to one.
        if (isAbsolute)
        {
            p = Vector3.zero;
            s = Vector3.one;
        }
        bugFixedStart = true;
    }

    // Use this for initialization
    void OnEnable()
    {
        bugFixedStart = false;
        clock = 0f;
        StartCoroutine(StartAux());

        // A curve with one key or none is treated as constant and never applied.
        xPositionMove = xPosition.length > 1;
        yPositionMove = yPosition.length > 1;
        positionMove = position.length > 1;
        xScaleMove = xScale.length > 1;
        yScaleMove = yScale.length > 1;
        scaleMove = scale.length > 1;
        alphaMove = alpha.length > 1;

        curveRotation = rotationCurve.length > 1;

        if (velocityCurve == null)
        {
            velocityCurve = new AnimationCurve();
        }

        if (audioVolumeCurve == null)
        {
            audioVolumeCurve = new AnimationCurve();
        }

        if (randomStartAngle)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Random.Range(0f, 360f));
        }

        if (randomStartSprite && GetComponent<SpriteRenderer>() && spriteGroup.Length > 1)
        {
            GetComponent<SpriteRenderer>().sprite = spriteGroup[Random.Range(0, spriteGroup.Length)];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(!bugFixedStart || pause)
        {
            return;
        }

        clock += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;

        // A value of zero or less never deactivates. On the frame that disables, the remaining
        // curves are still applied.
        if (clock >= timeBeforeSelfDeactivate && timeBeforeSelfDeactivate > 0f)
        {
            enabled = false;
        }

        if (xPositionMove)
        {
            // The x and y moves each write one axis. positionMove runs after them, overwrites both
            // axes and resets z to the base, so it wins when combined with them.
            transform.localPosition = new Vector3(p.x + xPosition.Evaluate(clock), transform.localPosition.y, transform.localPosition.z);
        }

        if (yPositionMove)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, p.y + yPosition.Evaluate(clock), transform.localPosition.z);
        }

        if (positionMove)
        {
            // For example, with moveAngle 90 and a curve value of 2, the result is about (p.x, p.y
            // + 2, p.z).
            transform.localPosition = new Vector3(p.x + position.Evaluate(clock) * Mathf.Cos(Mathf.Deg2Rad * moveAngle),
                p.y + position.Evaluate(clock) * Mathf.Sin(Mathf.Deg2Rad * moveAngle), p.z);
        }

        if (xScaleMove || yScaleMove)
        {
            float x = xScaleMove ? xScale.Evaluate(clock) : 1f;
            float y = yScaleMove ? yScale.Evaluate(clock) : 1f;
            // An axis without a curve uses factor 1, and z keeps its base. For example, base (2,
            // 2, 1) with an xScale value of 0.5 gives (1, 2, 1).
            transform.localScale = new Vector3(s.x * x, s.y * y, s.z);
        }

        // The uniform scale curve runs last and overrides the per-axis result when both are set.
        if (scaleMove && s != Vector3.zero)
        {
            float f = scale.Evaluate(clock);
            transform.localScale = new Vector3(s.x * f, s.y * f, s.z);
        }

        //alpha
        if (alphaMove)
        {
            //image
            if (alphaType == AlphaType.Image)
            {
                // Only alpha is replaced; the existing RGB is kept. A component of the chosen type
                // must be on the object.
                c = GetComponent<Image>().color;
                GetComponent<Image>().color = new Color(c.r, c.g, c.b, alpha.Evaluate(clock));
            }

            //spriteRender
            if (alphaType == AlphaType.Sprite)
            {
                c = GetComponent<SpriteRenderer>().color;
                GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, alpha.Evaluate(clock));
            }

            if (alphaType == AlphaType.Text)
            {
                c = GetComponent<Text>().color;
                GetComponent<Text>().color = new Color(c.r, c.g, c.b, alpha.Evaluate(clock));
            }
        }

        //rotate
        if (rotationAngle != 0)
        {
            // Spins at rotationAngle degrees per second plus a jitter drawn each frame from
            // ±randomRotateSpeed. For example, 90 with a 0.1 s frame adds 9 degrees.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y,
                transform.localEulerAngles.z + (rotationAngle + Random.Range(-randomRotateSpeed, randomRotateSpeed)) * (unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
        }

        if (curveRotation)
        {
            // Sets an absolute z angle, which overrides the spin applied just above.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rotationCurve.Evaluate(clock));
        }

        //rigidbody2D velocity
        if (velocityCurve.length > 1 && GetComponent<Rigidbody2D>())
        {
            // Keeps the direction and sets only the speed. A zero velocity stays zero because its
            // normalized vector is zero.
            GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * velocityCurve.Evaluate(clock);
        }

        //audio volume
        if (audioVolumeCurve.keys.Length > 1 && GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().volume = audioVolumeCurve.Evaluate(clock);
        }
    }

    public void ReversePlay()
    {
        // Each motion curve is rebuilt from its keys passed through KeyframeReverse. velocityCurve
        // and audioVolumeCurve are left unchanged.
        xPosition = new AnimationCurve(Stg.General.KeyframeReverse(xPosition.keys));
        yPosition = new AnimationCurve(Stg.General.KeyframeReverse(yPosition.keys));
        xScale = new AnimationCurve(Stg.General.KeyframeReverse(xScale.keys));
        yScale = new AnimationCurve(Stg.General.KeyframeReverse(yScale.keys));
        position = new AnimationCurve(Stg.General.KeyframeReverse(position.keys));
        alpha = new AnimationCurve(Stg.General.KeyframeReverse(alpha.keys));
        scale = new AnimationCurve(Stg.General.KeyframeReverse(scale.keys));
        rotationCurve = new AnimationCurve(Stg.General.KeyframeReverse(rotationCurve.keys));

        // Disabling and re-enabling runs OnEnable again, which resets the clock and the curve
        // flags so playback restarts.
        enabled = false;
        enabled = true;
    }

    public void Pause(bool pauseOrNot)
    {
        pause = pauseOrNot;
    }

    public void AddPosition(float time, Vector3 v)
    {
        if (xPosition == null)
        {
            xPosition = new AnimationCurve();
        }
        // AddKey does not replace a key at an existing time. For time 0, the first key, which is
        // the one at 0 when no key lies earlier, is therefore overwritten directly. The values are
        // offsets from the base position.
        xPosition.AddKey(time, v.x);
        if(time == 0)
        {
            Keyframe[] xKeys = xPosition.keys;
            xKeys[0].value = v.x;
            xPosition.keys = xKeys;
        }

        if (yPosition == null)
        {
            yPosition = new AnimationCurve();
        }
        yPosition.AddKey(time, v.y);
        if (time == 0)
        {
            Keyframe[] yKeys = yPosition.keys;
            yKeys[0].value = v.y;
            yPosition.keys = yKeys;
        }
    }

}
