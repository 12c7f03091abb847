/*
 * Freezes this object's Animator at speed 0, or resumes it at speed 1.
 */
using UnityEngine;

public class VignetteAnimController : MonoBehaviour {

    public void OnPauseAnimation() {
        GetComponent<Animator>().speed = 0;
    }

    public void OnContinueAnimation() {
        GetComponent<Animator>().speed = 1;
    }

}
