/*
 * Circles this object around a target at a fixed radius, starting from its current angle relative
 * to the target and advancing anglePerSec each second.
 */
using UnityEngine;

public class Orbit : MonoBehaviour
{

    public GameObject target;
    public bool autoFindPlayerAsTarget;
    public float radius;
    [HideInInspector]
    public float startAngle;
    public float anglePerSec = 10f;
    float angle;

    // Use this for initialization
    public void Start()
    {
        if (autoFindPlayerAsTarget)
        {
            target = Player.current.gameObject;
        }
        startAngle = Stg.General.VectorToDegree(transform.position - target.transform.position);
        // A radius of zero means the current distance is used, so the object keeps the offset it
        // was placed with.
        if (radius == 0f)
        {
            radius = Vector2.Distance(transform.position, target.transform.position);
        }
        angle = startAngle;
    }

    // Update is called once per frame
    void Update()
    {
        if (anglePerSec == 0f) { return; }
        if (!target) { return; }
        // Angle grows with elapsed time; e.g. anglePerSec 10 over 0.5 s adds 5.
        angle += anglePerSec * Time.deltaTime;
        transform.position = (Vector2)target.transform.position + Stg.General.DegreeToVector(angle) * radius;
    }

    public void SetRadius(float r)
    {
        radius = r;
    }

}
