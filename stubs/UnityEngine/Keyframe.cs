// Stand-in for the Unity engine (UnityEngine): one key of an AnimationCurve (flat tangents).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
}
