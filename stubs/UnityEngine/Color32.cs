// Stand-in for the Unity engine (UnityEngine): RGBA color with byte components.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c)
        {
            byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
            return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        }
    }
}
