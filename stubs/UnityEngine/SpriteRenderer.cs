// Stand-in for the Unity engine (UnityEngine): sprite renderer (holds sprite, color and flips).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }
}
