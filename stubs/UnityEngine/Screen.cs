// Stand-in for the Unity engine (UnityEngine): Screen, Display and SystemInfo of a fixed 1920 x 1080 desktop.
namespace UnityEngine
{
    public static class Screen
    {
        // The size stays 1920 x 1080 (the camera and the host's screen positions rely on it); SetResolution keeps the mode only.
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) => fullScreen = fullscreen;
    }

    public sealed class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-device";
        public static int graphicsShaderLevel => 50;
        public static bool supportsComputeShaders => true;
        public static bool supportsImageEffects => true;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}
