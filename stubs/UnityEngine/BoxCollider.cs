// Stand-in for the Unity engine (UnityEngine): box collider (local size, centred on its object), hit by Physics.Raycast.
namespace UnityEngine
{
    public sealed class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }
}
