// Stand-in for the Unity engine (UnityEngine): EngineHost, what the Unity player does (frames, scenes, input, reset), for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using Msg = UnityEngine.MonoBehaviour.Msg;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, double time)> _destroyQueue = new List<(Object, double)>();
        internal static bool _building, _endOfFrameStarted;
        private static TextWriter _log;

        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static TextWriter Log { get => _log ?? Console.Out; set => _log = value; }
        public static bool QuitRequested { get; private set; }
        // Frames a second of the simulated machine (60; fewer = a slow machine, each frame lasting longer); back to 60 on Reset.
        public static int FrameRate { get; set; } = 60;

        // FrameStarting: time and input of the new frame are set, no script has run. Updating: after every Update, before coroutines.
        public static event Action FrameStarting, Updating, Resetting;

        // Build index = registration order; registering a name again replaces its builder.
        public static void RegisterScene(string name, Action build)
        {
            int i = SceneManager.IndexOf(name);
            var scene = new KeyValuePair<string, Action>(name, build);
            if (i >= 0) SceneManager.Scenes[i] = scene; else SceneManager.Scenes.Add(scene);
        }

        // A prefab: an asset root outside any scene; it and what is parented under it get no messages.
        public static GameObject NewPrefab(string name) => new GameObject(name) { _asset = true };

        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static void SetMouseButton(int button, bool down) => Input.Set(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 screenPos) => Input.mousePosition = screenPos;

        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = 1f / FrameRate;
            Time.deltaTime = Time.timeScale / FrameRate;
            Time._time += Time.timeScale / (double)FrameRate;
            Time._unscaledTime += 1.0 / FrameRate;
            _endOfFrameStarted = false;
            Input.NextFrame();
            Raise(FrameStarting);
            SceneManager.Update();
            for (int i = 0; i < _behaviours.Count; i++)
            {
                MonoBehaviour b = _behaviours[i];
                if (!b._onEnabled || b._started || b._destroyed) continue;
                b._started = true;
                if (b.Send(Msg.Start) is IEnumerator routine) b.StartCoroutine(routine);
            }
            SendToStarted(Msg.Update);
            Raise(Updating);
            Coroutine.Resume(false);
            SendToStarted(Msg.LateUpdate);
            SendToStarted(Msg.OnGUI);
            _endOfFrameStarted = true;
            Coroutine.Resume(true);
            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                if (_destroyQueue[i].time > Time._time + 1e-6) continue;
                Object obj = _destroyQueue[i].obj;
                _destroyQueue.RemoveAt(i--);
                if (obj != null) obj.DestroyNow();
            }
            _objects.RemoveAll(go => go._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        // Steps until s seconds of game time have passed (of real time while timeScale is 0), at least one frame.
        public static void RunSeconds(float s)
        {
            double time = Time._time, unscaled = Time._unscaledTime;
            do Step();
            while (!QuitRequested && Time._time - time < s - 1e-6 && (Time.timeScale > 0 || Time._unscaledTime - unscaled < s - 1e-6));
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (MonoBehaviour b in Running()) b.Send(Msg.OnApplicationQuit);
            QuitRequested = true;
            // then every loaded object is destroyed, as Unity's quit does: OnDisable, then OnDestroy
            foreach (GameObject go in _objects.ToArray()) if (!go._destroyed && go._t._parent == null) go.DestroyNow();
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Running()) b.Send(Msg.OnApplicationPause, paused);
        }

        // A fresh world, as a new process starts: the old world's objects (assets and DontDestroyOnLoad ones too) are dropped
        // without a message, and equal null from now on; registered scenes stay.
        public static void Reset()
        {
            _objects.Clear();
            _behaviours.Clear();
            Object._world++;
            _destroyQueue.Clear();
            Coroutine.All.Clear();
            SceneManager._active = -1;
            SceneManager._pending = null;
            Time._time = Time._unscaledTime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            FrameRate = 60;
            Input.Clear();
            Random.Reseed();
            PlayerPrefs.Reload();
            QuitRequested = _building = _endOfFrameStarted = false;
            Raise(Resetting);
        }

        // To the behaviours enabled when the phase begins (one enabled meanwhile waits for the next frame, as in Unity)
        private static void SendToStarted(Msg msg)
        {
            foreach (MonoBehaviour b in _behaviours.FindAll(b => b._started && b._onEnabled && !b._destroyed))
            {
                if (b._onEnabled && !b._destroyed) b.Send(msg);
            }
        }

        private static List<MonoBehaviour> Running() => _behaviours.FindAll(b => !b._destroyed && b._awoken && b._go.Live);

        private static void Raise(Action handlers)
        {
            try { handlers?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
