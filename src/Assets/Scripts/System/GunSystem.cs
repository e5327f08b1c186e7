/*
 * Fires a fan or ring of copies of the bullet prefab, limited to one volley per cd seconds of
 * Time.time. Update fires on its own only when autoShoot is set; otherwise callers call Shoot.
 * Shoot() aims at shootingAngle plus the object's z rotation, mirrored when the object is flipped
 * on x. Shoot(target) aims straight at the target and ignores shootingAngle. Both go through
 * ShootAround, which returns an empty array while the gun is cooling down.
 */
using UnityEngine;
using Stg;

public class GunSystem : MonoBehaviour
{
    public GameObject bullet;
    public float cd = 0.2f;
    public float speed = 5f;
    public float shootingArc;
    public float shootingAngle;
    public int onceShotCount = 1;
    public bool autoShoot;
    float nextShotTime;

    void Update()
    {
        if (autoShoot)
        {
            Shoot();
        }
    }

    public GameObject[] Shoot()
    {
        float angle = shootingAngle + transform.eulerAngles.z;
        if (transform.lossyScale.x < 0)
        {
            angle = 180 - angle;
        }
        return ShootAround(angle);
    }

    public GameObject[] Shoot(GameObject target)
    {
        return ShootAround(General.VectorToDegree(target.transform.position - transform.position));
    }

    public void ShootWithoutReturn()
    {
        Shoot();
    }

    public void ResetCdClock()
    {
        nextShotTime = 0;
    }

    GameObject[] ShootAround(float centerAngle)
    {
        if (Time.time < nextShotTime)
        {
            return new GameObject[0];
        }
        nextShotTime = Time.time + cd;

        GameObject[] bullets = new GameObject[onceShotCount];
        // Example with shootingArc 60 and onceShotCount 4 around -90: gap is 20, first is -120,
        // and the bullets fly at -120, -100, -80 and -60. With arc 360 and 4 shots, gap is 90,
        // starting at the centre angle.
        float gap = shootingArc >= 360 ? 360f / onceShotCount : (onceShotCount > 1 ? shootingArc / (onceShotCount - 1) : 0);
        float firstAngle = shootingArc >= 360 ? centerAngle : centerAngle - gap * (onceShotCount - 1) / 2;
        for (int i = 0; i < onceShotCount; i++)
        {
            float angle = firstAngle + gap * i;
            bullets[i] = Instantiate(bullet, transform.position, Quaternion.Euler(0, 0, angle));
            bullets[i].SetActive(true);
            Rigidbody2D rb = bullets[i].GetComponent<Rigidbody2D>();
            if (rb)
            {
                rb.velocity = General.DegreeToVector(angle) * speed;
            }
        }
        return bullets;
    }
}
