// Stand-in for the Unity engine (UnityEngine): particle system (holds module state; no particles, so Stop has nothing to do).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_RateOverTime = 10f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Stop() { }

        // Modules are views on the system: setting their properties changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration => _system.m_Duration;
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get => _system.m_EmissionEnabled; set => _system.m_EmissionEnabled = value; }
            public float rateOverTimeMultiplier { get => _system.m_RateOverTime; set => _system.m_RateOverTime = value; }
        }
    }
}
