// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.Refresh(); }
        }

        public bool isActiveAndEnabled => _enabled && _go.Live;
    }
}
