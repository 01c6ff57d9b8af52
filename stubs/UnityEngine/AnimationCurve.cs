// Stand-in for the Unity engine (UnityEngine): curve of keys, evaluated with Hermite interpolation (clamped outside the keys).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        // After the last key: clamped (Default) or repeated (Loop).
        public WrapMode postWrapMode;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set => m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0));
        }

        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0) return 0f;
            float length = m_Keys[m_Keys.Length - 1].time - m_Keys[0].time;
            if (postWrapMode == WrapMode.Loop && length > 0 && time > m_Keys[0].time) time = m_Keys[0].time + (time - m_Keys[0].time) % length;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
                if (time > k1.time) continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f) return k1.value;
                float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * k0.outTangent * dt
                     + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
