// Stand-in for the Unity engine (UnityEngine): result of a physics raycast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }
}
