// Stand-in for the Unity engine (UnityEngine): orthographic camera; screen/world conversions use Screen.width/height.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public DepthTextureMode depthTextureMode;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera");

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
        }

        // From the near clip plane (Unity's default 0.3) along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.3f)), transform.rotation * Vector3.forward);
    }
}
