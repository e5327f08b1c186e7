/*
 * Marks its object as an enemy by setting the Enemy tag and layer 8 whenever enabled.
 */
using UnityEngine;

public class Boss : MonoBehaviour {

    public bool isInvicible;
    public float maxDamageOnce = 150f;
    public GameObject item;
    public float itemMinDamage;
    private float damageStore;

    void OnEnable()
    {
        this.tag = "Enemy";
        this.gameObject.layer = 8;
    }

}
