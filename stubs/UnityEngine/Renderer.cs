// Stand-in for the Unity engine (UnityEngine): base of the renderers (holds material and sorting state; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private static readonly List<string> SortingLayers = new List<string> { "Default" };

        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        private MaterialPropertyBlock _propertyBlock;

        // Sorting layer ids are given out per name, in order of first use ("Default" is 0).
        public int sortingLayerID
        {
            get
            {
                int id = SortingLayers.IndexOf(sortingLayerName);
                if (id < 0) { id = SortingLayers.Count; SortingLayers.Add(sortingLayerName); }
                return id;
            }
            set { sortingLayerName = value >= 0 && value < SortingLayers.Count ? SortingLayers[value] : "Default"; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            if (_propertyBlock != null) properties.CopyFrom(_propertyBlock);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _propertyBlock = new MaterialPropertyBlock();
            if (properties != null) _propertyBlock.CopyFrom(properties);
        }
    }
}
