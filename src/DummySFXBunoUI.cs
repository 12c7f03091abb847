/*
 * Footstep receiver whose method has an empty body, so calls have no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DummySFXBunoUI : MonoBehaviour {
    public void SFX_FootStep() { }
}
