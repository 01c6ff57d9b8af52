// Stand-in for the Unity engine (UnityEngine): set of GUI styles, by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            // An unknown name adds a new empty style here; Unity warns and returns a fallback
            // style.
            if (!_styles.TryGetValue(styleName, out GUIStyle style)) _styles[styleName] = style = new GUIStyle();
            return style;
        }
    }
}
