// Stand-in for the Unity engine (UnityEngine): render target texture (a size and format, no pixels).
namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        public RenderTextureFormat format { get; private set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
            => new RenderTexture { _width = width, _height = height, format = format };

        /// <summary>
        /// Empty here; Unity returns the texture to its pool.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}
