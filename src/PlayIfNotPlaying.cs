/*
 * Plays through the sibling AudioSourceWrapper only when the AudioSource is idle, so repeated
 * calls don't restart the sound.
 */
using UnityEngine;

public class PlayIfNotPlaying : MonoBehaviour {
	public void Play() {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (!audioSource.isPlaying) {
            GetComponent<AudioSourceWrapper>().Play();
        }
    }
}
