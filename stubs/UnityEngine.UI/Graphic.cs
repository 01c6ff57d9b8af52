// Stand-in for the Unity engine (UnityEngine.UI): base of the UI graphics (holds color; draws nothing).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}
