/*
 * Spawns a decorative bird at a random size just past the left or right screen edge after a random
 * delay, and switches it off at the opposite side. OnEnable places and turns the bird each time it
 * becomes active. Every projectile hit plays the Hit animation and sound, but only the first hit
 * per instance shows the HUD seed and adds one currency.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class Deco2DBird : MonoBehaviour
{
    // private vars

    private Animator m_animator;
    private bool m_alreadyHit;

    // public vars

    public AudioSource sfxFly;
    public AudioSource sfxHit;
    public float maxScale = 0.3522016f;
    public float minScale = 0.2562713f;

    private IEnumerator BirdWaitAndShowUp ()
    {
        yield return new WaitForSeconds (m_waitSeconds);
        this.gameObject.SetActive (true);
    }

    private bool m_allowed = true;
    private float m_waitSeconds = 1;

    /// <summary>
    /// Only the first call returns the delay coroutine; the caller must start it. m_allowed is
    /// never reset, so every later call returns null.
    /// </summary>
    public IEnumerator AllowBirdToShowUp ()
    {
        if (m_allowed == true)
        {
            m_waitSeconds = UnityEngine.Random.Range (1f, 20f);
            m_allowed = false;

            return BirdWaitAndShowUp ();
        }

        return null;
    }

    // #Animator Triggers

    // PlaySFXFly, primarily used on animation state behaviours.

    public void PlaySFXFly ()
    {
        if (sfxFly != null)
        {
            sfxFly.GetComponent<AudioSourceWrapper> ().Play ();
        }
    }

    private void Start ()
    {
        m_animator = GetComponent<Animator> ();
    }

    private void OnEnable ()
    {
        // Random.Range(0, 100) gives 0 to 99, half even and half odd. For example, 37 % 2 = 1, so
        // x = 1.2 and rotY = 180: the bird starts right of the screen, facing left.
        int from = UnityEngine.Random.Range (0, 100) % 2;
        float x = (from == 0) ? -0.2f : 1.2f;
        float rotY = (from == 0) ? 0 : 180;

        Transform t = transform;
        Camera camera = Camera.main;
        // Viewport x of -0.2 or 1.2 lies a fifth of the screen width beyond the edge. The height
        // comes from the current position and z is flattened to 0.
        Vector3 pos = camera.ViewportToWorldPoint (new Vector3 (x, 0, 0));
        pos.y = t.position.y;
        pos.z = 0;
        t.position = pos;

        Quaternion rot = t.localRotation;
        Vector3 rotEuler = rot.eulerAngles;
        rotEuler.y = rotY;
        rot.eulerAngles = rotEuler;
        t.localRotation = rot;

        Vector3 scale = t.localScale;
        scale.x = scale.y = scale.z = UnityEngine.Random.Range (minScale, maxScale);
        t.localScale = scale;
    }

    private void OnProjectileHit (Projectile2D.Hit hit)
    {
        m_animator.SetTrigger ("Hit");

        if (sfxHit != null)
        {
            sfxHit.GetComponent<AudioSourceWrapper> ().Play ();
        }

        // m_alreadyHit is never cleared, even in OnEnable, so the seed and currency are given only
        // once per bird instance.
        if (m_alreadyHit == false)
        {
            m_alreadyHit = true;

            Transform seedTranform = Camera.main.transform.Find ("Main.Ingame - HUD/Seed");
            seedTranform.gameObject.SetActive (true);
            RectTransform r = seedTranform.transform as RectTransform;
            // Setting both anchors to the bird's viewport point makes the seed appear where the
            // bird was hit.
            r.anchorMin = r.anchorMax = Camera.main.WorldToViewportPoint (this.transform.position);
            Animator seedAnimator = seedTranform.GetComponent<Animator> ();
            seedAnimator.SetTrigger ("Show");

            PlayerSaveData.instance.currency += 1;
        }
    }

    private void OnTriggerEnter2D (Collider2D collision)
    {
        if (collision.tag == "Right")
        {
            // A bird with rotation y 0 entered from the left, so only the Right trigger removes
            // it. It is not removed by the edge it spawned past.
            if (Mathf.Approximately (transform.localRotation.eulerAngles.y, 0) == true)
            {
                this.gameObject.SetActive (false);
            }
        }

        if (collision.tag == "Left")
        {
            if (Mathf.Approximately (transform.localRotation.eulerAngles.y, 180) == true)
            {
                this.gameObject.SetActive (false);
            }
        }
    }
}
