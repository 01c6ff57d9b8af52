// Stand-in for the Unity engine (UnityEngine): text alignment.
namespace UnityEngine
{
    public enum TextAnchor { UpperCenter = 1 }
}
