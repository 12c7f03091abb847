// Stand-in for Unity's engine: audio sources, clips and the listener (no sound; they keep time and values).
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;

        bool _playing;
        float _startTime;

        // Plays the clip from its start, now (on unscaled time).
        public void Play()
        {
            // Nothing is heard, unlike Unity; isPlaying and time are only derived from this flag
            // and the start time, e.g. a 2 s clip started at 10 s counts as playing until 12 s.
            _playing = clip != null;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }

        public bool isPlaying
        {
            get
            {
                if (!_playing || clip == null)
                    return false;
                return loop || Time.unscaledTime - _startTime < clip.length;
            }
        }

        // Seconds since Play (0 when not playing); setting it moves the start.
        public float time
        {
            get
            {
                if (!isPlaying)
                    return 0f;
                float t = Time.unscaledTime - _startTime;
                return loop && clip.length > 0f ? t % clip.length : t;
            }
            set
            {
                if (isPlaying)
                    _startTime = Time.unscaledTime - value;
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static float _volume = 1f;

        public static float volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        internal static void ResetState()
        {
            _volume = 1f;
        }
    }
}
