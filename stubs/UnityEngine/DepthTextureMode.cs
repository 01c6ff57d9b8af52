// Stand-in for the Unity engine (UnityEngine): camera depth texture flags.
namespace UnityEngine
{
    public enum DepthTextureMode { Depth = 1 }
}
