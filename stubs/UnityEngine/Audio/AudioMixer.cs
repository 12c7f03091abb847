// Stand-in for Unity's engine: the audio mixer, its groups and snapshots (values kept, no sound).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public AudioMixerSnapshot currentSnapshot;

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        /// <summary>
        /// Returns no result and gives 0 for unknown names; Unity's GetFloat returns whether it
        /// succeeded.
        /// </summary>
        public void GetFloat(string name, out float value)
        {
            if (!_values.TryGetValue(name, out value))
                value = 0f;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            if ((object)audioMixer != null)
                audioMixer.currentSnapshot = this;
        }
    }
}
