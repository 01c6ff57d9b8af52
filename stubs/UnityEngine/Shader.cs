// Stand-in for the Unity engine (UnityEngine): shader, found by name (always supported).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        private Shader() { }

        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (!Shaders.TryGetValue(name, out Shader shader) || shader == null) Shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void WarmupAllShaders() { }
    }
}
