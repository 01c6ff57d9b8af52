// Stand-in for the Unity engine (UnityEngine): RGBA color with byte components.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;

        public static implicit operator Color32(Color c)
        {
            byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
            return new Color32 { r = B(c.r), g = B(c.g), b = B(c.b), a = B(c.a) };
        }
    }
}
