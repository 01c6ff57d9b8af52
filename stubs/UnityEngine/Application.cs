// Stand-in for the Unity engine (UnityEngine): Application (a desktop player; paths set by EngineHost).
namespace UnityEngine
{
    /// <summary>
    /// OpenURL only logs the URL here, whereas Unity opens it.
    /// </summary>
    public static class Application
    {
        public static string version => "1.0";
        public static string identifier => "com.standin.swimmingpoolpuzzle";
        public static string productName => "Swimming Pool Puzzle";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;

        public static void OpenURL(string url) => EngineHost.Log.WriteLine("OpenURL " + url);
        public static void Quit() => EngineHost.Quit();
    }

    public enum RuntimePlatform { LinuxPlayer = 13, tvOS = 31 }
}
