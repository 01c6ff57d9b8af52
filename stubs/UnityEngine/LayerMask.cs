// Stand-in for the Unity engine (UnityEngine): LayerMask.NameToLayer; the project's user layers get the numbers 8..31 in the order they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = _layers.IndexOf(layerName);
            if (index >= 0) return index;
            if (_layers.Count > 31) return -1;
            _layers.Add(layerName);
            return _layers.Count - 1;
        }
    }
}
