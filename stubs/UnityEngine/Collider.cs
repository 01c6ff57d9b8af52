// Stand-in for the Unity engine (UnityEngine): base of the physics colliders.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
