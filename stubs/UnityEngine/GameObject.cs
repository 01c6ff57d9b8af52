// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, lookup by name and tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject for EngineHost: components, activation, lookup and destroy
    /// order; some of the checks Unity makes on tags, layers and Find names are absent.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _comps = new List<Component>();
        internal Transform _t;
        internal bool _activeSelf = true, _asset, _ddol, _dying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            _name = name;
            _t = rect ? new RectTransform() : new Transform();
            _t._go = this;
            _comps.Add(_t);
            EngineHost._objects.Add(this);
        }

        public Transform transform => _t;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, whereas Unity rejects a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, whereas Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_t._parent == null || _t._parent._go.activeInHierarchy);

        // Part of a prefab made by EngineHost.NewPrefab: never gets messages, never found.
        internal bool IsAsset => _t.root._go._asset;
        // Not destroyed, active, in the world (not an asset): gets messages, is found.
        internal bool Live => !_destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            RefreshTree();
        }

        // Sends Awake/OnEnable or OnDisable (and stops coroutines) as the activation of the subtree now requires.
        internal void RefreshTree()
        {
            foreach (Component c in _comps.ToArray()) (c as MonoBehaviour)?.Refresh();
            foreach (Transform child in _t._children.ToArray()) child._go.RefreshTree();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _comps) if (c is T t) return t;
            return default;
        }

        // Active objects only, as Unity's default (includeInactive false).
        public T GetComponentInChildren<T>()
        {
            var l = new List<T>();
            Collect(l, true);
            return l.Count > 0 ? l[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var l = new List<T>();
            Collect(l, false);
            return l.ToArray();
        }

        private void Collect<T>(List<T> list, bool first)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in _comps)
            {
                if (c is T t) { list.Add(t); if (first) return; }
            }
            foreach (Transform child in _t._children)
            {
                child._go.Collect(list, first);
                if (first && list.Count > 0) return;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_t is RectTransform)) ReplaceTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return _t;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!_comps.Exists(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
            }
            Component c = Attach(type);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        // Adds a component without any message (Instantiate sends them once the whole clone is made).
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _comps.Add(c);
            if (c is MonoBehaviour b) EngineHost._behaviours.Add(b);
            return c;
        }

        private void ReplaceTransform()
        {
            Transform old = _t;
            var rect = new RectTransform { _go = this, _parent = old._parent, _children = old._children };
            rect.CopyFrom(old);
            foreach (Transform child in rect._children) child._parent = rect;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rect;
            _comps[0] = _t = rect;
            old._destroyed = true;
        }

        /// <summary>
        /// Only an exact whole-name match is found; Unity also reads a name containing '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => FindLive(go => go._name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindLive(go => go.tag == tag);

        private static GameObject FindLive(Predicate<GameObject> match)
        {
            foreach (GameObject go in EngineHost._objects)
            {
                if (go.Live && match(go)) return go;
            }
            return null;
        }

        // Unity order: OnDisable for the whole subtree, then OnDestroy, then everything is null.
        internal override void DestroyNow()
        {
            if (_destroyed || _dying) return;
            var all = new List<GameObject>();
            Gather(all);
            foreach (GameObject go in all) go._dying = true;
            foreach (GameObject go in all) foreach (Component c in go._comps.ToArray()) (c as MonoBehaviour)?.Disable();
            foreach (GameObject go in all)
            {
                foreach (Component c in go._comps.ToArray())
                {
                    if (c is MonoBehaviour b && b._awoken && !b._destroyed) b.Send(MonoBehaviour.Msg.OnDestroy);
                }
            }
            _t._parent?._children.Remove(_t);
            _t._parent = null;
            foreach (GameObject go in all)
            {
                go._destroyed = true;
                foreach (Component c in go._comps) c._destroyed = true;
            }
        }

        private void Gather(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform child in _t._children) child._go.Gather(all);
        }
    }
}
