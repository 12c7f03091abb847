/*
 * Formats the in-game HUD. Setter-only properties take life, ammo, alarm time, distance, elapsed
 * time and combo count, clamp them, and pass format arguments to LocalizedText labels. They also
 * scale and tint fill images by the normalized value. Life, Alarm and Distance divide by
 * lifeTotal, alarmTotal and distanceTotal, so those totals must be set before the properties. The
 * Combo setter also drives Animator parameters on the main camera and on the combo label's parent,
 * and plays a particle burst.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameHUD : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently constructed HUD; it is assigned in the constructor, not in
    /// Awake.
    /// </summary>
    public static IngameHUD instance;
    
    public Color lifeFullColor = Color.green;
    public Color lifeEmptyColor = Color.red;
    [HideInInspector]
    public int lifeTotal;

    public LocalizedText lifeText;
    public Image lifeFill;

    public LocalizedText ammoText;
    public Image ammoIcon;

    public Color alarmFullColor = Color.green;
    public Color alarmEmptyColor = Color.red;

    [HideInInspector]
    public float alarmTotal;
    public LocalizedText alarmText;
    public Image alarmFill;
    public LocalizedText chronoText;
    public LocalizedText comboText;

    public Color distanceFullColor = Color.green;
    public Color distanceEmptyColor = Color.red;
    [HideInInspector]
    public float distanceTotal;

    public LocalizedText distanceText;
    public Image distanceFill;
    
    public RectTransform life;
    public RectTransform alarm;
    public RectTransform chrono;
    public RectTransform ammo;
    public RectTransform distance;

    public Button cookieBoosterButton;

    /// <summary>
    /// Argument arrays are allocated once and refilled on every property set.
    /// </summary>
    object[] lifeArguments = new object[2];
    object[] ammoArguments = new object[1];
    object[] alarmArguments = new object[4];
    object[] distanceArguments = new object[2];
    object[] chronoArguments = new object[2];

    public IngameHUD()
    {
        instance = this;
    }

    public Sprite AmmoIcon 
    {
        set { ammoIcon.sprite = value; }
    }

    /// <summary>
    /// Example: lifeTotal 120 and value 30 give text arguments 30 and 120, a fill 0.25 wide, and a
    /// colour a quarter of the way from empty to full.
    /// </summary>
    public int Life 
    {
        set {
            value = Mathf.Clamp(value, 0, lifeTotal);
            lifeArguments[0] = value;
            lifeArguments[1] = lifeTotal;
            lifeText.formatArguments = lifeArguments;

            float normalizedValue = (float)value / lifeTotal;
            lifeFill.color = Color.Lerp(lifeEmptyColor, lifeFullColor, normalizedValue);
            lifeFill.transform.localScale = new Vector3(normalizedValue, 1.0f, 1.0f);
        }
    }

    public int Ammo
    {
        set {
            // Negative ammo displays as 0.
            value = Mathf.Max(value, 0);
            ammoArguments[0] = value;
            ammoText.formatArguments = ammoArguments;
        }
    }

    /// <summary>
    /// value is elapsed alarm time in seconds, and the label gets the time left and the total, each
    /// as minutes and seconds. Example: alarmTotal 150 and value 40 give arguments 1, 50, 2, 30,
    /// and a fill of 1 - 40/150 ≈ 0.73 that shrinks as time runs out.
    /// </summary>
    public float Alarm
    {
        set {
            value = Mathf.Clamp(value, 0.0f, alarmTotal);
            int val = Mathf.FloorToInt(alarmTotal - value);
            int min = val / 60;
            val = val % 60;

            int total = Mathf.RoundToInt(alarmTotal);
            int min2 = total / 60;
            total = total % 60;
            
            alarmArguments[0] = min;
            alarmArguments[1] = val;
            alarmArguments[2] = min2;
            alarmArguments[3] = total;
            alarmText.formatArguments = alarmArguments;

            float normalizedValue = 1.0f - value / alarmTotal;
            alarmFill.color = Color.Lerp(alarmEmptyColor, alarmFullColor, normalizedValue);
            alarmFill.transform.localScale = new Vector3(normalizedValue, 1.0f, 1.0f);
        }
    }
    
    public float Distance
    {
        // Example: distanceTotal 500 and value 123.7 give arguments 123 and 500 and a fill about
        // 0.25 wide.
        set {
            value = Mathf.Clamp(value, 0.0f, distanceTotal);
            int val = Mathf.FloorToInt(value);
            distanceArguments[0] = val;
            distanceArguments[1] = Mathf.FloorToInt(distanceTotal);
            distanceText.formatArguments = distanceArguments;

            float normalizedValue = value / distanceTotal;
            distanceFill.color = Color.Lerp(distanceEmptyColor, distanceFullColor, normalizedValue);
            distanceFill.transform.localScale = new Vector3(normalizedValue, 1.0f, 1.0f);
        }
    }
    
    public float Chrono
    {
        // The value is not clamped: 125.9 seconds floors to 125 and splits into 2 minutes and 5
        // seconds.
        set {
            int val = Mathf.FloorToInt(value);
            int min = val / 60;
            val = val % 60;
            
            chronoArguments[0] = min;
            chronoArguments[1] = val;
            chronoText.formatArguments = chronoArguments;
        }
    }

    /// <summary>
    /// Builds a one-second clip (last key at duration * 10) that scales localScale x and y out of
    /// phase around top, then installs it as the override for the clip named combo_increment.
    /// </summary>
    void SetComboIncreaseAnimation(Animator parentAnimator, int value)
    {
        float duration = 0.1f;
        float total = 0.5f;
        // Combo 3 gives top 1.3, so x runs 0, 1.3, 0.8, 1.3, 1.8, 1.3, 0.8, 1.3 and back to 0.
        float top = 1.0f + value*0.1f;

        AnimationCurve xCurve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0.0f, 0.0f, 0.0f, 0.0f),
            new Keyframe(duration * 2.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 3.0f, top - total, 0.0f, 0.0f),
            new Keyframe(duration * 4.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 5.0f, top + total, 0.0f, 0.0f),
            new Keyframe(duration * 6.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 7.0f, top - total, 0.0f, 0.0f),
            new Keyframe(duration * 8.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 10.0f, 0.0f, 0.0f, 0.0f)
        });
        
        AnimationCurve yCurve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0.0f, 0.0f, 0.0f, 0.0f),
            new Keyframe(duration * 2.0f, top + total, 0.0f, 0.0f),
            new Keyframe(duration * 3.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 4.0f, top - total, 0.0f, 0.0f),
            new Keyframe(duration * 5.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 6.0f, top + total, 0.0f, 0.0f),
            new Keyframe(duration * 7.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 8.0f, top, 0.0f, 0.0f),
            new Keyframe(duration * 10.0f, 0.0f, 0.0f, 0.0f)
        });

        AnimationClip clip = new AnimationClip();
        clip.name = "combo_increment_procedural";
        // An empty path targets the Transform on the Animator's own object.
        clip.SetCurve(string.Empty, typeof(Transform), "localScale.x", xCurve);
        clip.SetCurve(string.Empty, typeof(Transform), "localScale.y", yCurve);

        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        var tmp = parentAnimator.runtimeAnimatorController as AnimatorOverrideController;
        // Unwrapping an existing override stops each call from wrapping the previous override in a
        // new one.
        overrideController.runtimeAnimatorController = tmp == null ? parentAnimator.runtimeAnimatorController : tmp.runtimeAnimatorController;
        overrideController["combo_increment"] = clip;
        parentAnimator.runtimeAnimatorController = overrideController;
    }

    void PlayComboParticleSystem(int value)
    {
        // Only combos above 2 burst, emitting value * 2 particles at 0.2 s from the sibling named
        // PS.Combo.
        if (value > 2) {
            var ps = comboText.transform.parent.Find("PS.Combo").GetComponent<ParticleSystem>();
            ps.emission.SetBursts(new ParticleSystem.Burst []{ new ParticleSystem.Burst(0.2f, (short)(value * 2)) });
            ps.Play();
        }
    }

    int _combo;
    public int Combo
    {
        get { return _combo; } 
        set {
            comboText.formatArguments = new object[] { value };

            var cameraAnimator = Camera.main.GetComponent<Animator>();
            cameraAnimator.SetInteger("Combo Count", value);

            var animator = comboText.GetComponentInParent<Animator>();
            animator.SetInteger("Combo Count", value);

            // Effects fire only on an increase, since _combo is written last and still holds the
            // previous count; a reset to 0 only updates the counters.
            if (value > _combo) {
                cameraAnimator.SetTrigger("Combo Hit");
                animator.SetTrigger("Combo Hit");
                PlayComboParticleSystem(value);
            }

            _combo = value;
        }
    }
}
