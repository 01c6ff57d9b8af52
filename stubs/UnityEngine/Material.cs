// Stand-in for the Unity engine (UnityEngine): material (a shader and its named values).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) => _values[name] = value;
        public float GetFloat(string name) => _values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => _values[name] = value;
        public int GetInt(string name) => _values.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => _values.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
    }
}
