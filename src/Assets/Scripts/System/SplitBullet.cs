/*
 * On death, fires the attached gun, optionally resetting its cooldown first.
 */
using UnityEngine;

public class SplitBullet : MonoBehaviour
{
    public GunSystem gun;

    public bool forceShoot = false;

    private void OnDie()
    {
        if (forceShoot)
        {
            // The cooldown clock is reset before Shoot so that Shoot is not held back by a pending
            // cooldown.
            gun.ResetCdClock();
        }
        gun.Shoot();
    }
}
