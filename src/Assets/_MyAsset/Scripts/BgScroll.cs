/*
 * Scrolls a looping background: each frame the object moves along the angle's direction at
 * scrollSpeed, and once the distance travelled reaches one scale-adjusted period it jumps back by
 * that period so the image seems endless.
 */
using UnityEngine;

public class BgScroll : MonoBehaviour {
    public float scrollAngleFromLeft;               // [0-360]
    [SerializeField]
    private float realDistance;
    private float distanceCounter;
    public float scrollSpeed = 1f;                  // unit : distance/s
    public float maxScrollDistance = 12.8f;          // unit : distance


    void Update()
    {

        Vector2 vectorToMove = Stg.General.DegreeToVector(scrollAngleFromLeft);
        // Length of the direction with each axis scaled by world scale, times maxScrollDistance;
        // e.g. direction (1,0) with lossyScale.x 2 gives 2 × 12.8 = 25.6.
        realDistance = Mathf.Pow(vectorToMove.x * this.transform.lossyScale.x * (vectorToMove.x * transform.lossyScale.x)
                                               + vectorToMove.y * this.transform.lossyScale.y * (vectorToMove.y * transform.lossyScale.y) , 0.5f) * maxScrollDistance;
        transform.Translate(Stg.General.DegreeToVector(scrollAngleFromLeft) * this.scrollSpeed * Time.deltaTime);
        distanceCounter += this.scrollSpeed * Time.deltaTime;
        if (Mathf.Abs(distanceCounter) >= realDistance)
        {
            distanceCounter = 0f;
            transform.Translate(
                Stg.General.DegreeToVector(this.scrollAngleFromLeft) * (Mathf.Sign(this.scrollSpeed) * -this.realDistance)
                );
        }
       
    }
}
