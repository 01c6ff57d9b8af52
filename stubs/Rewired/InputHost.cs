// Stand-in for Rewired (host side only): the host sets action buttons and axes; down/up edges are computed each frame on EngineHost.FrameStarting.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class InputHost
    {
        static readonly HashSet<string> _held = new HashSet<string>(), _frame = new HashSet<string>(), _down = new HashSet<string>(), _up = new HashSet<string>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>(), _frameAxes = new Dictionary<string, float>();

        static InputHost()
        {
            EngineHost.FrameStarting += () =>
            {
                _down.Clear();
                _up.Clear();
                foreach (string a in _held) if (!_frame.Contains(a)) _down.Add(a);
                foreach (string a in _frame) if (!_held.Contains(a)) _up.Add(a);
                _frame.Clear();
                _frame.UnionWith(_held);
                _frameAxes.Clear();
                foreach (KeyValuePair<string, float> a in _axes) _frameAxes[a.Key] = a.Value;
            };
            EngineHost.Resetting += () =>
            {
                foreach (HashSet<string> s in new[] { _held, _frame, _down, _up }) s.Clear();
                _axes.Clear();
                _frameAxes.Clear();
            };
        }

        // The action's button is held from the next frame on, until released.
        public static void SetButton(string action, bool down)
        {
            if (down) _held.Add(action);
            else _held.Remove(action);
        }

        // The action's axis has this value from the next frame on.
        public static void SetAxis(string action, float value) => _axes[action] = value;

        internal static bool Down(string action) => _down.Contains(action);

        internal static bool Up(string action) => _up.Contains(action);

        internal static float Axis(string action) => _frameAxes.TryGetValue(action, out float v) ? v : 0;
    }
}
