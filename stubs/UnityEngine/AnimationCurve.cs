// Stand-in for the Unity engine (UnityEngine): curve of keys, evaluated with Hermite interpolation (flat tangents; clamped outside the keys).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        // After the last key: clamped (the default) or repeated (Loop).
        public WrapMode postWrapMode;

        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            float length = m_Keys[m_Keys.Length - 1].time - m_Keys[0].time;
            // Only Loop wraps here; Unity also mirrors the curve for PingPong, which this clamps.
            if (postWrapMode == WrapMode.Loop && length > 0 && time > m_Keys[0].time) time = m_Keys[0].time + (time - m_Keys[0].time) % length;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
                if (time > k1.time) continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f) return k1.value;
                float t = (time - k0.time) / dt;
                return k0.value + (k1.value - k0.value) * t * t * (3 - 2 * t);
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
