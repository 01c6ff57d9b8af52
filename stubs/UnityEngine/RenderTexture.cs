// Stand-in for the Unity engine (UnityEngine): render target texture (a size and format, no pixels).
namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            _width = width;
            _height = height;
            this.format = format;
        }

        public RenderTextureFormat format { get; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}
