// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the builders registered with EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int index) { buildIndex = index; }

        public int buildIndex { get; }
        public string name => buildIndex >= 0 ? SceneManager.Scenes[buildIndex].Key : null;

        // Live root objects of the scene (not the DontDestroyOnLoad ones, not assets).
        public GameObject[] GetRootGameObjects()
        {
            return EngineHost._objects.FindAll(go => !go._destroyed && go._t._parent == null && !go._asset && !go._ddol).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static int _active = -1, _pendingIndex;
        internal static AsyncOperation _pending;

        public static Scene GetActiveScene() => new Scene(_active);
        public static void LoadScene(string sceneName) => Request(IndexOf(sceneName), sceneName, 0.9f);
        public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex, sceneBuildIndex.ToString(), 0.9f);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Request(IndexOf(sceneName), sceneName, 0f);

        internal static int IndexOf(string name) => Scenes.FindIndex(s => s.Key == name);

        // The load happens at the start of the next frame (an asynchronous one climbs to 0.9 over three frames first and waits for allowSceneActivation).
        private static AsyncOperation Request(int index, string label, float progress)
        {
            if (index < 0 || index >= Scenes.Count)
            {
                EngineHost.Log.WriteLine("Scene '" + label + "' couldn't be loaded: not registered");
                return null;
            }
            _pendingIndex = index;
            return _pending = new AsyncOperation { progress = progress };
        }

        internal static void Update()
        {
            AsyncOperation op = _pending;
            if (op == null) return;
            // Progress rises by a fixed 0.3 per Update call, so an asynchronous load reaches 0.9
            // after three calls whatever the scene holds, while Unity's value follows the real
            // loading work.
            if (op.progress < 0.9f) { op.progress = System.Math.Min(0.9f, op.progress + 0.3f); return; }
            if (!op.allowSceneActivation) return;
            _pending = null;
            foreach (GameObject go in GetActiveScene().GetRootGameObjects()) go.DestroyNow();
            _active = _pendingIndex;
            EngineHost._building = true;
            try { Scenes[_active].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineHost._building = false; }
            EngineHost.Log.WriteLine("Loaded scene " + Scenes[_active].Key);
            foreach (MonoBehaviour b in EngineHost._behaviours.ToArray()) if (!b._destroyed) b.Refresh();
            op.progress = 1f;
            op.isDone = true;
        }
    }
}
