// Stand-in for the Unity engine (UnityEngine): raycasts against the box colliders of live, active objects.
namespace UnityEngine
{
    public static class Physics
    {
        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Transform t = box.transform;
                Bounds bounds = new Bounds(t.position, Vector3.Scale(box.size, t.lossyScale));
                if (bounds.IntersectRay(ray, out float distance) && (hitInfo.transform == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { transform = t, distance = distance };
                }
            }
            return hitInfo.transform != null;
        }
    }
}
