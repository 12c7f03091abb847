/*
 * Shows a hyena at whichever show point lies nearest to the character on the XY plane. It
 * activates that point's animator object, triggers Show and plays a sound. The object itself is
 * turned on with its sprite hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Animator))]
public class Deco2DHiena : MonoBehaviour
{
    public Transform  m_character2D;
    public Transform[] m_showPoints;

    public AudioSource m_sfxShow;

    public int m_hitsForShow = 3;

    private Animator m_animator;

    // #Animator Triggers

    private void PlaySFXShow ()
    {
        if (m_sfxShow != null)
        {
            m_sfxShow.GetComponent<AudioSourceWrapper> ().Play ();
        }
    }

    private void Start ()
    {
        m_animator = GetComponent<Animator> ();
    }

    /// <summary>
    /// Z is ignored on both sides, so only the 2D distance counts. With no points, the result is
    /// null. Because the comparison is strict, a tie keeps the earlier point. For example,
    /// character (0,0) and points (3,4) and (1,0) give distances 5 and 1, so the second point wins.
    /// </summary>
    private Transform NearestPoint
    {
        get
        {
            if (m_showPoints == null)
            {
                return null;
            }
            if (m_character2D == null)
            {
                return null;
            }

            var c = m_character2D.position;
            c.z = 0;

            Transform t = null;
            float dMin = float.MaxValue;
            for (int i = 0; i < m_showPoints.Length; i++) 
            {
                var p = m_showPoints [i];

                var pos = p.position;
                pos.z = 0;
                var diff = c - pos;
                float d = diff.magnitude;

                if (dMin > d)
                {
                    dMin = d;
                    t = p;
                }
            }

            return t;
        }
    }

    public void ShowHiena ()
    {
        Transform t = NearestPoint;
        if (t == null)
        {
            return;
        }

        // Passing true also finds inactive children, and t itself, which the next line activates.
        var animator = t.GetComponentInChildren<Animator> (true);
        if (animator == null)
        {
            return;
        }

        var showPoint = animator.gameObject;
        showPoint.SetActive (true);

        animator.SetTrigger ("Show");

        this.gameObject.SetActive (true);
        // The object must be active to take part, but its own sprite stays hidden.
        this.gameObject.GetComponent<SpriteRenderer> ().enabled = false;

        PlaySFXShow ();
    }
}
