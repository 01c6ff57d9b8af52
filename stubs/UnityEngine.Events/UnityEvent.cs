// Stand-in for the Unity engine (UnityEngine.Events): event without argument.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // Runtime listeners: not serialized, so Instantiate does not copy them.
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (UnityAction call in _listeners.ToArray()) call();
        }
    }
}
