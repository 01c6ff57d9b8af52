// Stand-in for the Unity engine (UnityEngine): particle system (holds play and module state; no particles).
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_RateOverTime = 10f;
        [NonSerialized] private bool? _playing;
        [NonSerialized] private bool _paused;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool isPlaying => (_playing ?? m_PlayOnAwake) && !_paused;
        public bool isPaused => _paused;
        public bool isStopped => !(_playing ?? m_PlayOnAwake);

        public void Play() { _playing = true; _paused = false; }
        public void Pause() { _paused = true; }
        public void Stop() { _playing = false; _paused = false; }

        // Modules are views on the system: setting their properties changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get => _system.m_Duration; set => _system.m_Duration = value; }
            public bool loop { get => _system.m_Looping; set => _system.m_Looping = value; }
            public bool playOnAwake { get => _system.m_PlayOnAwake; set => _system.m_PlayOnAwake = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get => _system.m_EmissionEnabled; set => _system.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _system.m_RateOverTime; set => _system.m_RateOverTime = value.constant; }
            public float rateOverTimeMultiplier { get => _system.m_RateOverTime; set => _system.m_RateOverTime = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
