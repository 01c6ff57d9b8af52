// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, as set by EngineHost for each frame; no touches on this machine), KeyCode, Touch.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Key and mouse state come from what EngineHost set, moved into the current frame at each Step
    /// rather than read from a device.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Next = new HashSet<KeyCode>(), Now = new HashSet<KeyCode>(), Before = new HashSet<KeyCode>();
        private static readonly Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetKey(KeyCode key) => Now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Now.Contains(key) && !Before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Before.Contains(key) && !Now.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void Set(KeyCode key, bool down) { if (down) Next.Add(key); else Next.Remove(key); }

        // A new frame: what the host set becomes the current state; the previous one gives the down/up edges.
        internal static void NextFrame()
        {
            Before.Clear();
            Before.UnionWith(Now);
            Now.Clear();
            Now.UnionWith(Next);
        }

        internal static void Clear()
        {
            Next.Clear();
            Now.Clear();
            Before.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Stationary (2) is absent here; the other values match Unity's.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }
}
