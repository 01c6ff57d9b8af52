// Stand-in for the Unity engine (UnityEngine): base of the textures (a size, no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width, _height;

        public virtual int width => _width;
        public virtual int height => _height;
    }
}
