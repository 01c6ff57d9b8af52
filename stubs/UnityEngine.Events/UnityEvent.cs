// Stand-in for the Unity engine (UnityEngine.Events): event without argument.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (UnityAction call in Listeners.ToArray()) call();
        }
    }
}
