// Stand-in for the Unity engine (UnityEngine): box collider (local center and size), hit by Physics.Raycast.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
