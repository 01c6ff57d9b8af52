// Stand-in for the Unity engine (UnityEngine.Events): base of UnityEvents (persistent calls copied by Instantiate, runtime listeners not).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent calls (what Unity's inspector sets): a target object and the name of its method.
        [SerializeField] private List<Object> m_Targets = new List<Object>();
        [SerializeField] private List<string> m_MethodNames = new List<string>();

        // Stand-in only: what the inspector does in Unity. The method takes no argument or the event's argument.
        public void AddPersistentListener(Object target, string methodName)
        {
            m_Targets.Add(target);
            m_MethodNames.Add(methodName);
        }

        protected void InvokePersistent(Type argType, object arg)
        {
            for (int i = 0; i < m_Targets.Count; i++)
            {
                Object target = m_Targets[i];
                if (target == null) continue;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo method = argType == null ? null : target.GetType().GetMethod(m_MethodNames[i], flags, null, new[] { argType }, null);
                MethodInfo noArg = method == null ? target.GetType().GetMethod(m_MethodNames[i], flags, null, Type.EmptyTypes, null) : null;
                if (method == null && noArg == null) throw new MissingMethodException(target.GetType().Name, m_MethodNames[i]);
                try
                {
                    if (method != null) method.Invoke(target, new[] { arg });
                    else noArg.Invoke(target, null);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }
}
