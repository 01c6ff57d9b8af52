// Stand-in for the Unity engine (UnityEngine): render texture formats.
namespace UnityEngine
{
    public enum RenderTextureFormat { Depth = 1, ARGBHalf = 2 }
}
