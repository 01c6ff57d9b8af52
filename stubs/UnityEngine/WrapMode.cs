// Stand-in for the Unity engine (UnityEngine): how a curve goes on past its keys.
namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2 }
}
