// Stand-in for the Unity engine (UnityEngine.Events): event with one argument (persistent listeners only).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent(typeof(T0), arg0);
    }
}
