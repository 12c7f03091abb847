/*
 * Wraps an AudioSource: Play starts it directly, while _play sends a native Android sound at the
 * mixer's SFX Volume, converted from dB to linear gain.
 */
using UnityEngine;

public class AudioSourceWrapper : MonoBehaviour
{
    const string kClipPathFormat = "MP3/{0}.mp3";
    
    public AudioSource source;
    public float offset;

    void _play(int id)
    {
        float val, volume;
        source.outputAudioMixerGroup.audioMixer.GetFloat("SFX Volume", out val);
        volume = Mathf.Pow(10.0f, val / 20.0f);
        AndroidNativeAudio.play(id, volume, volume, 1, 0, 1.0f);
    }

	void Start()
	{
    }

	public void Play()
	{
        source.Play();
	}

    void OnDestroy()
    {
    }

    void OnApplicationQuit()
    {
    }
}
