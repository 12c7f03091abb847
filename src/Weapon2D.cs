/*
 * Aims and fires Projectile2D bullets. Aim turns the weapon toward aimDir, scales the launch
 * impulse by its length and previews the arc with a particle laser. Fire spawns the next bullet
 * with that impulse, limited by fireRate. nextBulletType applies to one shot and then reverts to
 * bulletType.
 */
using UnityEngine;

public class Weapon2D : MonoBehaviour
{
    public AudioSource sfxFire;

    private float _nextFireTime;

    [Tooltip("Bullet should be a prefab not an instance")]
    public Projectile2D bulletType;

    [HideInInspector]
    public Projectile2D nextBulletType;

    [Tooltip("Bullet's starting point")]
    public Transform aimPoint;

    [Tooltip("Object responsible of drawing bullet's path")]
    public ParticleSystem aimLaser;

    [HideInInspector]
    public Vector2 aimDir;

    [Tooltip("Fire force applied to bullet")]
    public float firePulse = 1f;
    /// <summary>
    /// Length of aimDir from the last Aim; it stays 1 until Aim runs.
    /// </summary>
    private float _extraFirePulse = 1f;

    [Tooltip("Force applied to make the object rotate")]
    public float torquePulse = 360f;

    [Range(0, 10)]
    [Tooltip("Number of bullets fired per second")]
    public float fireRate = 10f;

    public bool CanFire
    {
        get
        {
            return _nextFireTime <= Time.time;
        }
    }

    void Start()
    {
        nextBulletType = bulletType;
    }

    public void StopAiming()
    {
        aimLaser.Simulate(0.0f, false, true);
    }

    public void Aim()
    {
        _extraFirePulse = aimDir.magnitude;

        float angle = Mathf.Atan2(aimDir.y, aimDir.x) * Mathf.Rad2Deg;
        this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        aimPoint.transform.forward = this.transform.right;

        Rigidbody2D rb = bulletType.GetComponent<Rigidbody2D>();

        var aimLaserMain = aimLaser.main;
        // Impulse divided by mass is the bullet's launch speed, and matching the gravity makes the
        // particles trace the same arc.
        aimLaserMain.startSpeed = firePulse * _extraFirePulse / rb.mass;
        aimLaserMain.gravityModifier = rb.gravityScale;

        // Simulates the whole duration at once with a restart, so the full path shows immediately;
        // StopAiming restarts at time 0 to clear it.
        aimLaser.Simulate(aimLaserMain.duration, false, true);
    }

    public void Fire()
    {
        if (CanFire)
        {
            // A fireRate of 10 allows one shot every 0.1 seconds; a fireRate of 0 makes the wait
            // infinite.
            _nextFireTime = Time.time + 1f / fireRate;
            GameObject bullet = Instantiate(nextBulletType.gameObject);
            Projectile2D bulletScript = bullet.GetComponent<Projectile2D>();
            Rigidbody2D rb = bulletScript.GetComponent<Rigidbody2D>();
            Transform tr = bulletScript.GetComponent<Transform>();
            tr.parent = transform;
            tr.parent = null;
            tr.position = aimPoint.position;
            tr.forward = aimPoint.right;
            rb.AddForce(aimPoint.forward * firePulse * _extraFirePulse, ForceMode2D.Impulse);
            rb.AddTorque(torquePulse, ForceMode2D.Impulse);
            SendMessageUpwards("OnProjectileFire", bulletScript, SendMessageOptions.DontRequireReceiver);
            sfxFire.GetComponent<AudioSourceWrapper>().Play();
            nextBulletType = bulletType;
        }
    }
}
