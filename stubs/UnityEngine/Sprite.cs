// Stand-in for the Unity engine (UnityEngine): sprite (a named rectangle of a texture; nothing is drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get; private set; }

        // pivot is normalized (0..1) in the rect, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(center, size) };
        }
    }
}
