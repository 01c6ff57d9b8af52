// Stand-in for the Unity engine (UnityEngine.UI): UI image of a texture.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
