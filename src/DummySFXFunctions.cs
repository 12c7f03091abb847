/*
 * Sound and camera-shake methods with empty bodies: each call, including PlayAudioClip with any
 * clip, just returns.
 */
using UnityEngine;

public class DummySFXFunctions : MonoBehaviour {

    public void PlayEat() { }

    public void PlayStompChest() { }
    
    public void PlayStompChestRoar() { }

    public void PlayStepA() { }

    public void PlayStepB() { }

    public void PlayChargeRoar() { }

    public void PlayOpenMouth() { }

    public void ShakeCamera() { }

    public void PlayHitMissed() { }

    public void PlayAudioClip(AudioClip clip) { }
}
