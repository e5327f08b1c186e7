/*
 * When a player bullet hit is reported to this object, every gun in gunList fires once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletReflect : MonoBehaviour
{
    public List<GunSystem> gunList;

    /// <summary>
    /// Each listed gun gets one Shoot call. An empty list fires nothing.
    /// </summary>
    private void OnHitPlayerBullet(PlayerBullet other)
    {
        foreach (var g in gunList)
        {
            g.Shoot();
        }
    }
}
