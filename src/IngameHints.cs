/*
 * Shows a timed overlay of chosen hint markers while the game is frozen. ShowHints activates it
 * and resets the timer, which stops time via OnEnable. Update counts unscaled time and deactivates
 * the overlay after disabledAfterSeconds, and OnDisable sets timeScale back to 1. The static
 * instance is whichever object was constructed last.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameHints : MonoBehaviour {

    public static IngameHints instance;

    public RectTransform ammo;
    public RectTransform ammoArrow;
    public RectTransform life;
    public RectTransform lifeArrow;
    public RectTransform distance;
    public RectTransform distanceArrow;
    public RectTransform alarm;
    public RectTransform alarmArrow;

    private float elapsedTime = 0;
    public float enabledDelaySeconds = 1f;

    public float disabledAfterSeconds = 2f;

    public IngameHints() {
        instance = this;
    }

    void Update() {
        // Unscaled time is needed because with timeScale 0 the scaled delta stays at 0 and the
        // overlay would never close.
        elapsedTime += Time.unscaledDeltaTime;
        if (elapsedTime >= disabledAfterSeconds)
            gameObject.SetActive(false);
    }

    void OnEnable() {
        Time.timeScale = 0.0f;
    }

    void OnDisable() {
        // Sets 1, not whatever scale was in effect before the overlay opened.
        Time.timeScale = 1.0f;
    }

    public void ShowHints(bool _ammo, bool _life, bool _distance, bool _alarm) {
        gameObject.SetActive(true);
        // Reset after activation, so calling again while already showing restarts the full
        // duration.
        elapsedTime = 0;
        // Each marker and its arrow are shown or hidden together by one flag.
        ammo.gameObject.SetActive(_ammo);
        ammoArrow.gameObject.SetActive(_ammo);
        life.gameObject.SetActive(_life);
        lifeArrow.gameObject.SetActive(_life);
        distance.gameObject.SetActive(_distance);
        distanceArrow.gameObject.SetActive(_distance);
        alarm.gameObject.SetActive(_alarm);
        alarmArrow.gameObject.SetActive(_alarm);
    }

}
