// Stand-in for the Unity engine (UnityEngine): asset bundle; serves a blank placeholder sprite under any requested name.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Placeholder sprites are 180 x 180 pixels at 1 pixel per unit, centered (the game's tile size).
        private const float PlaceholderSize = 180f;

        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
        private bool _unloaded;

        private AssetBundle() { }

        // No file is read: the bundle is named after the file name of the path.
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };

        public T LoadAsset<T>(string name) where T : Object
        {
            // A null name gives null here; Unity throws for it.
            if (_unloaded || name == null || !typeof(T).IsAssignableFrom(typeof(Sprite))) return null;
            if (!_sprites.TryGetValue(name, out Sprite sprite) || sprite == null)
            {
                var texture = new Texture2D((int)PlaceholderSize, (int)PlaceholderSize) { name = name };
                sprite = Sprite.Create(texture, new Rect(0, 0, PlaceholderSize, PlaceholderSize), new Vector2(0.5f, 0.5f), 1f);
                sprite.name = name;
                _sprites[name] = sprite;
            }
            return sprite as T;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Sprite sprite in _sprites.Values) DestroyImmediate(sprite);
            }
            _sprites.Clear();
        }
    }
}
