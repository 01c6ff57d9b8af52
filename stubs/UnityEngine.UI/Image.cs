// Stand-in for the Unity engine (UnityEngine.UI): UI image (holds its sprite).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
