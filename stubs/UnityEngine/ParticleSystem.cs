// Stand-in for Unity's engine: the particle system (no particles; it keeps its state and module values).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool _playing;
        float _time;

        [SerializeField] float _duration = 5f;
        [SerializeField] float _startSpeed = 5f;
        [SerializeField] float _gravityModifier;
        [SerializeField] float _rateOverTime = 10f;
        [SerializeField] Burst[] _bursts = new Burst[0];

        public bool isPlaying { get { return _playing; } }

        public float time { get { return _time; } }

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>
        /// Play and Stop act on this system only; Unity's versions include children by default.
        /// </summary>
        public void Play()
        {
            if (!_playing)
                _time = 0f;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        // Fast-forwards by t seconds (from 0 when restart), then holds still, as Unity does.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                    ps.SimulateSelf(t, restart);
            }
            else
            {
                SimulateSelf(t, restart);
            }
        }

        void SimulateSelf(float t, bool restart)
        {
            _time = restart ? t : _time + t;
            _playing = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public float startSpeed
            {
                get { return _system._startSpeed; }
                set { _system._startSpeed = value; }
            }

            public float gravityModifier
            {
                get { return _system._gravityModifier; }
                set { _system._gravityModifier = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public float rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }

            public void SetBursts(Burst[] bursts)
            {
                _system._bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone();
            }
        }

        public struct Burst
        {
            public Burst(float _time, short _count)
            {
                time = _time;
                count = _count;
            }

            public float time { get; set; }
            public short count { get; set; }
        }
    }
}
