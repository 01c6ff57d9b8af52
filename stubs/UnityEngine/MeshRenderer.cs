// Stand-in for the Unity engine (UnityEngine): mesh renderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
