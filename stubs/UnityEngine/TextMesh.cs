// Stand-in for the Unity engine (UnityEngine): 3D text (holds text and color).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
