// Stand-in for the Unity engine (UnityEngine): GUI style.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public TextAnchor alignment;
    }
}
