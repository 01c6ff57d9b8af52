// Stand-in for the Unity engine (UnityEngine): base of the textures (a size, no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width, _height;

        public int width => _width;
        public int height => _height;
    }
}
