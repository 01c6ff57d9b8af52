// Stand-in for the Unity engine (UnityEngine): result of a physics raycast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform => collider != null ? collider.transform : null;
    }
}
