// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the game's scripts (messages found by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit }

        private static readonly string[] MsgNames = Enum.GetNames(typeof(Msg));
        private static readonly Dictionary<Type, MethodInfo[]> Messages = new Dictionary<Type, MethodInfo[]>();

        internal bool _awoken, _onEnabled, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopAll(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine._owner == this) routine.Stop(); }

        // A message is the most derived instance method of that name (any access), looked up once per type.
        internal object Send(Msg msg, params object[] args)
        {
            Type type = GetType();
            if (!Messages.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[MsgNames.Length];
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int i = Array.IndexOf(MsgNames, m.Name);
                        if (i >= 0 && found[i] == null && m.GetParameters().Length == (i == (int)Msg.OnApplicationPause ? 1 : 0)) found[i] = m;
                    }
                }
                Messages[type] = found;
            }
            MethodInfo method = found[(int)msg];
            if (method == null) return null;
            try
            {
                return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
                return null;
            }
        }

        private bool Live => !_destroyed && !_go._dying && _go.Live;

        // Brings the life cycle in line with the activation: Awake once, OnEnable/OnDisable, coroutines stop when inactive.
        internal void Refresh()
        {
            if (Live && !EngineHost._building)
            {
                if (!_awoken) { _awoken = true; Send(Msg.Awake); }
                if (Live && _enabled && !_onEnabled) { _onEnabled = true; Send(Msg.OnEnable); }
            }
            if (!Live) Coroutine.StopAll(this, null);
            if (_onEnabled && !(Live && _enabled)) { _onEnabled = false; Send(Msg.OnDisable); }
        }

        internal void Disable()
        {
            Coroutine.StopAll(this, null);
            if (_onEnabled) { _onEnabled = false; Send(Msg.OnDisable); }
        }
    }
}
