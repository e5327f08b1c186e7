/*
 * Keeps the renderer's material blur size in step with value, clamped to 0 to 20. Start resets the
 * value to 0. Update writes to the material only when value differs from the last value written.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour
{
    [Range(0.0f, 20.0f)]
    public float value;
    float tempValue;
    float maxValue = 20.0f;

    [ExecuteInEditMode]
    // Use this for initialization
    void Start()
    {
        value = 0.0f;
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material are not affected.
        transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing with tempValue skips the material write on frames where value has not changed.
        if (tempValue != value)
        {
            value = Mathf.Clamp(value, 0.0f, maxValue);
            tempValue = value;
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
    }

    void OnGUI ()
    {
    }
}
