// Stand-in for the Unity engine (UnityEngine): Component, a part of a GameObject.
namespace UnityEngine
{
    /// <summary>
    /// Destroying a Transform is silently ignored here, whereas Unity logs an error.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?._t;
        public string tag => _go.tag;

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();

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
