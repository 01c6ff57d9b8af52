// Stand-in for the Unity engine (UnityEngine): 2D texture (a size, no pixels).
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { _width = width; _height = height; }
    }
}
