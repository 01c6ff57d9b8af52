// Stand-in for the Unity engine (UnityEngine): WWW, reading a local file (a path or a file:// URL) at once (nothing is held to dispose).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            try
            {
                text = File.ReadAllText(url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; } = "";
        public string error { get; }
        public override bool keepWaiting => false;

        public void Dispose() { }
    }
}
