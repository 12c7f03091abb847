/*
 * Projectile behaviour that reports its first collision through OnProjectileHit messages, disables
 * itself on ground contact, and destroys itself once it passes the right edge of the screen.
 * Setting Owner stores that object's colliders, so collisions with the shooter are ignored. One
 * Hit instance is filled in and reused for every message this projectile sends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile2D : MonoBehaviour
{
    public class Hit
    {
        public Collision2D collision2D;
        public Projectile2D projectile2D;
    }

    public ParticleSystem hitBoss;
    [Tooltip("Damage dealed to target")]
    public int damage = 10;
    public bool appliesDamage = true;
    public bool appliesParallisis;
    public bool isAmmo = true;

    Hit hit = new Hit();

    GameObject _owner;
    Collider2D[] _collidersToSkip;

    public GameObject Owner
    {
        get
        {
            return _owner;
        }
        set
        {
            if (_owner != value)
            {
                _owner = value;
                // Cached once per owner change, so colliders added to the owner later are not
                // skipped.
                _collidersToSkip = _owner.GetComponents<Collider2D>();
            }
        }
    }

    bool SkipCollider(Collider2D c)
    {
        bool result = false;
        if (_collidersToSkip != null)
        {
            for (int i = 0; i < _collidersToSkip.Length && !result; i++)
            {
                result = _collidersToSkip[i] == c;
            }
        }
        return result;
    }

    /// <summary>
    /// Set on the first non-owner collision, so OnProjectileHit goes out once per projectile even
    /// though later ground contacts still switch the layer.
    /// </summary>
    bool alreadyHit;
    Coroutine co;

    void OnCollisionEnter2D(Collision2D c)
    {
        if (!SkipCollider(c.collider))
        {
            if (c.collider.tag == "Ground")
            {
                if (co != null)
                {
                    StopCoroutine(co);
                }
                // The layer change waits for the end of the frame, and any pending change is
                // stopped first so only one coroutine runs.
                co = StartCoroutine(ChangeLayerEndOfFrame(LayerMask.NameToLayer("DisabledProjectile")));
            }
            if (!alreadyHit)
            {
                alreadyHit = true;
                GameplayReceiver firstCollisionRoot = c.gameObject.GetComponentInParent<GameplayReceiver>();
                hit.projectile2D = this;
                hit.collision2D = c;
                c.gameObject.SendMessageUpwards("OnProjectileHit", hit, SendMessageOptions.DontRequireReceiver);
                // When the struck object has no GameplayReceiver above it, the message goes to
                // every GameplayReceiver in the scene and to their ancestors instead.
                if (firstCollisionRoot == null)
                {
                    GameplayReceiver[] allRecievers = FindObjectsOfType<GameplayReceiver>();
                    if (allRecievers != null)
                    {
                        for (int i = 0; i < allRecievers.Length; i++)
                        {
                            allRecievers[i].SendMessageUpwards("OnProjectileHit", hit, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }

    IEnumerator ChangeLayerEndOfFrame(int layer)
    {
        yield return new WaitForEndOfFrame();
        this.gameObject.layer = layer;
        co = null;
    }

    SpriteRenderer r; 

    void Start()
    {
        r = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        Bounds b = r.bounds;

        // The bounds point nearest the camera is clamped into the sprite's extent: with the camera
        // at x 0 and the sprite spanning x 10 to 12, its x is 10. The projectile is destroyed once
        // that edge projects beyond Screen.width.
        Vector3 p = b.ClosestPoint(Camera.main.transform.position);
                
        Vector3 screenP = Camera.main.WorldToScreenPoint(p);
        bool right = screenP.x > Screen.width;
        if (right)
        {
            Destroy(this.gameObject);
        }
    }
}
