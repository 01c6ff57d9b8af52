// Stand-in for the Unity engine (UnityEngine.UI): UI text (holds text, font and size).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }
}
