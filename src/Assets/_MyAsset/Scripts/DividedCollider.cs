/*
 * Forwards trigger hits on this collider to the target and its children; missing receivers are
 * ignored.
 */
using UnityEngine;

public class DividedCollider : MonoBehaviour {
    public GameObject colliderInfoTarget;

    void OnTriggerEnter2D(Collider2D other)
    {
        colliderInfoTarget.BroadcastMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
    }
}
