// Stand-in for the Unity engine (UnityEngine.UI): layout sizes of a UI element (-1 = unset).
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }
}
