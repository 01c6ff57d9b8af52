// Stand-in for the Unity engine (UnityEngine): how a curve goes on past its keys.
namespace UnityEngine
{
    public enum WrapMode { Loop = 2 }
}
