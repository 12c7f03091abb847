/*
 * Plays a sequence of picture-and-caption vignettes using two display slots. Callers assign
 * vignettes, which resets the index, and onEndCallback, then activate the object. Enabling at
 * index 0 fills both slots, switches to the story snapshot and plays "Vignettes In". Next and Prev
 * step through the sequence with transition animations; stepping past the last plays "Vignettes
 * Out". Once that state's first play-through ends, Update deactivates the object, switches to the
 * exit snapshot and calls onEndCallback.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class VignetteController : MonoBehaviour {

    public AudioSourceWrapper sfxPlay;
    public AudioSourceWrapper sfxNext;
    public AudioSourceWrapper sfxBack;
    
    /// <summary>
    /// Assigned in the constructor, so instance is the last controller constructed.
    /// </summary>
    private static VignetteController _instance;
    [HideInInspector]
    public PathGraphNodeInfo.Vignette[] _vignettes;
    public AudioMixerSnapshot storySnapshot;
    public AudioMixerSnapshot exitSnapshot;
    public Image image1;
    public LocalizedText text1;
    public RectTransform tip1;
    public Image image2;
    public LocalizedText text2;
    public RectTransform tip2;
    public Button nextButton;
    public Button prevButton;
    public Sprite nextSprite;
    public Sprite endSprite;

    Animator _animator;
    int currentVignette;

    public Action onEndCallback;

    VignetteController() {
        _instance = this;
    }

    public static VignetteController instance {
        get { return _instance; }
    }

    public PathGraphNodeInfo.Vignette[] vignettes {
        get { return _vignettes; }
        set { _vignettes = value; currentVignette = 0; }
    }

    void Start() {
        nextButton.onClick.AddListener(NextVignette);
        prevButton.onClick.AddListener(PrevVignette);
    }

    void OnEnable() {
        _animator = GetComponent<Animator>();
        // The slots are filled only at index 0; enabling again mid-sequence leaves them as they
        // were.
        if (currentVignette == 0 && vignettes != null && vignettes.Length > 0) {
            // A transition time of 0 switches the mixer snapshot at once.
            storySnapshot.TransitionTo(0);
            image1.sprite = vignettes[currentVignette].image;
            text1.localizedItem = vignettes[currentVignette].localizedItem;
            tip1.gameObject.SetActive(text1.localizedItem != null);
            if (vignettes.Length > 1) {
                image2.sprite = vignettes[1].image;
                text2.localizedItem = vignettes[1].localizedItem;
                tip2.gameObject.SetActive(text2.localizedItem != null); 
            }
            _animator.Play("Vignettes In");
            // With a single vignette the next button shows the end sprite from the start.
            nextButton.image.sprite = vignettes.Length > 1 ? nextSprite : endSprite;
        }
    }

    AnimatorStateInfo stateInfo {
        get { return _animator.GetCurrentAnimatorStateInfo(0); }
    }

    bool isPlaying {
        // The state counts as finished once normalizedTime reaches 1, one play-through.
        get { return stateInfo.normalizedTime < 1; }
    }
    
    void Update () {
        if (!isPlaying) {
            // Only the end of "Vignettes Out" closes the controller; the In, Next and Prev states
            // finishing does nothing here.
            if (stateInfo.IsName("Vignettes Out")) {
                gameObject.SetActive(false);
                exitSnapshot.TransitionTo(0);
                // The callback runs after deactivation and stays assigned afterwards.
                if (onEndCallback != null)
                    onEndCallback();
            }
        }
    }

    void NextVignette() {
        // Past the last picture the exit animation is already playing.
        if (currentVignette >= vignettes.Length) return;
        // Slot 1 takes the vignette just reached so slot 2 can receive the next one. With three
        // vignettes, the second Next puts v1 in slot 1 and v2 in slot 2.
        if (currentVignette > 0) {
            image1.sprite = vignettes[currentVignette].image;
            text1.localizedItem = vignettes[currentVignette].localizedItem;
            tip1.gameObject.SetActive(text1.localizedItem != null);
        }
        currentVignette++;
        if (currentVignette < vignettes.Length) {
            image2.sprite = vignettes[currentVignette].image; 
            text2.localizedItem = vignettes[currentVignette].localizedItem;
            tip2.gameObject.SetActive(text2.localizedItem != null);
            _animator.Play("Next Vignette", 0, 0);
            if (sfxNext != null) {
                sfxNext.Play();
            }
        } else {
            // Reached when the index passes the last vignette, e.g. the third Next with three
            // vignettes.
            _animator.Play("Vignettes Out");
            if (sfxPlay != null) {
                sfxPlay.Play();
            }
        }
        // With three vignettes, index 1 shows the next sprite and index 2 shows the end sprite.
        nextButton.image.sprite = currentVignette < vignettes.Length - 1 ? nextSprite : endSprite;
    }

    void PrevVignette() {
        if (currentVignette > 0) {
            // This reverses NextVignette: from index 2, slot 2 gets v2, then slot 1 gets v1 and
            // "Prev Vignette" plays.
            image2.sprite = vignettes[currentVignette].image;
            text2.localizedItem = vignettes[currentVignette].localizedItem;
            tip2.gameObject.SetActive(text2.localizedItem != null);
        }
        // At index 0 this goes to -1 and nothing else changes; it goes no lower.
        currentVignette = Mathf.Max(currentVignette - 1, -1);
        if (currentVignette >= 0) {
            image1.sprite = vignettes[currentVignette].image;
            text1.localizedItem = vignettes[currentVignette].localizedItem;
            tip1.gameObject.SetActive(text1.localizedItem != null);
            // Stepping back to the first vignette uses its own "First Vignette" animation.
            if (currentVignette == 0) {
                _animator.Play("First Vignette", 0, 0);
            } else {
                _animator.Play("Prev Vignette", 0, 0);
            }
            if (sfxBack != null) {
                sfxBack.Play();
            }
        }
        nextButton.image.sprite = currentVignette < vignettes.Length - 1 ? nextSprite : endSprite;
    }

}
