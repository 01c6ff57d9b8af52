// Stand-in for the Unity engine (UnityEngine.UI): canvas scaling settings.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}
