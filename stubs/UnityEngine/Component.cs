// Stand-in for the Unity engine (UnityEngine): Component, a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?._t;
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string tag) => _go.CompareTag(tag);

        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (_destroyed || this is Transform) return;
            if (this is MonoBehaviour b)
            {
                b.Disable();
                if (b._awoken) b.Send(MonoBehaviour.Msg.OnDestroy);
            }
            _go?._comps.Remove(this);
            _destroyed = true;
        }
    }
}
