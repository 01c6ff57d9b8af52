// Stand-in for the Unity engine (UnityEngine): raycasts against the box colliders of live, active objects.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                Transform t = box.transform;
                Vector3 scale = t.lossyScale;
                Bounds bounds = new Bounds(t.position + Vector3.Scale(box.center, scale), Vector3.Scale(box.size, scale));
                if (bounds.IntersectRay(ray, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = box, distance = distance, point = ray.GetPoint(distance) };
                    found = true;
                }
            }
            return found;
        }
    }
}
