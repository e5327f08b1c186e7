/*
 * Moves this object each frame toward a point taken from Target's position or from targetPos, adds
 * offsets, optionally clamps that point to the camera border, then eases toward it with Lerp or
 * snaps to it. When isAwayFromParent is set, Start detaches the object so the parent's movement no
 * longer shifts it.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public GameObject Target;
    public bool justPosition;
    public Vector2 targetPos;
    public float lerpSpeed = 3f;
    public bool isSmoothMove = true;
    public bool isAwayFromParent = true;

    [HideInInspector]
    public BorderManager.Border border;
    public bool noBorder;
    public float verticalOffset, horizontalOffset;
    public bool justX, justY;
    public bool autoFindPlayerAsTarget;
    GameObject t;

    private void Start()
    {
        if (isAwayFromParent)
        {
            transform.parent = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // border is refreshed every frame from BorderManager.current, so clamping follows the
        // current camera border.
        border = BorderManager.current.camBorder;
        Vector3 c;
        if (!justPosition)
        {
            if (Target == null && autoFindPlayerAsTarget)
            {
                if (Player.current)
                    Target = Player.current.gameObject;
            }
            if (Target == null)
                return;
            c = Target.transform.position;
        }
        else
        {
            c = targetPos;
        }
        float cx = transform.position.x;
        float cy = transform.position.y;

        if(!justY)
        {
            cx = c.x + horizontalOffset;
            // When following a Target, the horizontal offset flips with the sign of its x scale;
            // e.g. an offset of 2 with localScale.x of -1 puts the point 2 units to the left.
            if (Target)
                cx = c.x + horizontalOffset * Mathf.Sign(Target.transform.localScale.x);
            if (!noBorder)
                cx = Mathf.Clamp(cx, border.left, border.right);
        }
        // justX keeps y at the current position and justY keeps x, so only one axis follows.
        if(!justX)
        {
            cy = c.y + verticalOffset;
            if (!noBorder)
                cy = Mathf.Clamp(cy, border.down, border.up);
        }
        Vector3 destination = new Vector3(cx, cy, transform.position.z);
        if (isSmoothMove)
        {
            // Lerp by deltaTime * lerpSpeed closes a fraction of the remaining gap each frame,
            // e.g. 3 * 0.016 ≈ 5% at 60 fps, so the approach slows near the destination.
            transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * lerpSpeed);
        }
        else
            transform.position = destination;
    }

}
