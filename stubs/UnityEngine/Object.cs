// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (fake null, Instantiate, Destroy, Find).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;
        private readonly int _id = ++_lastId;
        internal static int _world;
        private readonly int _bornInWorld = _world;
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => this is Component c && c._go != null ? c._go._name : _name;
            set { if (this is Component c && c._go != null) c._go._name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
        public override string ToString() => _destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // Unity's fake null: a destroyed object equals null, and so does any object of a world that EngineHost.Reset ended.
        private static bool Dead(Object o) => ReferenceEquals(o, null) || o._destroyed || o._bornInWorld != _world;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !Dead(exists);

        // The game instantiates GameObjects only (prefabs and scene objects).
        public static GameObject Instantiate(GameObject original) => Cloner.Instantiate(original, null, true);
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays) => Cloner.Instantiate(original, parent, worldPositionStays);

        public static void Destroy(Object obj, float t = 0f) { if (obj != null) EngineHost._destroyQueue.Add((obj, Time._time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }
        internal virtual void DestroyNow() => _destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root even when the target is a child object; Unity then only logs a
            // warning that DontDestroyOnLoad works for root GameObjects.
            if (go != null) go.transform.root.gameObject._ddol = true;
        }

        // Live objects only: not destroyed, not part of an asset, active unless includeInactive.
        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            T[] all = FindObjectsOfType<T>(includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost._objects)
            {
                if (go._destroyed || !(includeInactive || go.activeInHierarchy) || go.IsAsset) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go._comps) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public enum HideFlags { DontSave = 52 }
}
