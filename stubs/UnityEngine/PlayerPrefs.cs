// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json under persistentDataPath (written at each change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only string prefs exist here, unlike Unity's int and float ones; the store is read again
    /// when EngineHost's data path changes.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _prefs;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (_prefs == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return _prefs;
            }
        }

        internal static void Reload() => _prefs = null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}
