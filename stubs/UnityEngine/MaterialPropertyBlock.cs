// Stand-in for the Unity engine (UnityEngine): per-renderer shader values.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public void Clear() => _vectors.Clear();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (KeyValuePair<string, Vector4> pair in other._vectors) _vectors[pair.Key] = pair.Value;
        }
    }
}
