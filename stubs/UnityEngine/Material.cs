// Stand-in for the Unity engine (UnityEngine): material (a shader and its named values).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Color color { get => _values.TryGetValue("_Color", out object v) && v is Color c ? c : Color.white; set => _values["_Color"] = value; }

        public void SetFloat(string name, float value) => _values[name] = value;
        public float GetFloat(string name) => _values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        /// <summary>
        /// Kept as ints, so GetFloat reads 0; Unity stores SetInt values as floats.
        /// </summary>
        public void SetInt(string name, int value) => _values[name] = value;
        public int GetInt(string name) => _values.TryGetValue(name, out object v) && v is int i ? i : 0;
    }
}
