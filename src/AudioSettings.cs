/*
 * Converts a linear slider value to decibels for an AudioMixer parameter, then replays a sample
 * clip so the new level can be heard.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSettings : MonoBehaviour{
	public AudioMixer audioMixer;

    const string kClipPathFormat = "MP3/{0}.mp3";
    public AudioSource AudioSource { get; set; }

	public string Parameter {get; set; }

	public void SetFloat(float linear)
	{
        float dB;

		// Log10(0) is minus infinity, so zero maps straight to -80 dB; 0.5 gives about -6 dB.
		if (linear != 0)
			dB = 20 * Mathf.Log10(linear);
		else
			dB = -80;

        // Clamp dB to setable range
        dB = Mathf.Max(dB, -80);
		audioMixer.SetFloat(Parameter, dB);

        if (AudioSource.time > 0.09f || !AudioSource.isPlaying)
        {
            AudioSource.time = 0.05f;
            AudioSource.Play();
        }
    }
}
