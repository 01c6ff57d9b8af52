// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (nothing is drawn).
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin _skin;

        public static Color contentColor = Color.white;

        public static GUISkin skin => _skin != null ? _skin : (_skin = ScriptableObject.CreateInstance<GUISkin>());

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
