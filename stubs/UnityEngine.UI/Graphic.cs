// Stand-in for the Unity engine (UnityEngine.UI): base of the UI graphics (holds color; draws nothing).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}
