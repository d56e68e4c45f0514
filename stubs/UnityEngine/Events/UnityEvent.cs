// Stand-in for the Unity engine: UnityEvent. Listeners added in code are runtime listeners; the
// host wires a scene's inspector calls with AddPersistentListener (kept when the object is cloned).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    /// <summary>
    /// As in Unity, Invoke calls persistent listeners before runtime ones, and RemoveAllListeners
    /// clears only the runtime ones. Unlike Unity, there is no RemoveListener, and a persistent
    /// call finds its method by name: first a public method with no parameters, then one with as
    /// many parameters as the event passes.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>An inspector-wired call: the named public method of the target, found by name.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object[] arguments)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (!call.m_Target)
                {
                    continue;
                }
                var method = call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null)
                    ?? Array.Find(call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == call.m_MethodName && m.GetParameters().Length == arguments.Length);
                try
                {
                    method.Invoke(call.m_Target, method.GetParameters().Length == 0 ? null : arguments);
                }
                catch (TargetInvocationException exception)
                {
                    Debug.LogException(exception.InnerException);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public override void RemoveAllListeners()
        {
            listeners = null;
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            listeners?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            listeners += call;
        }

        public override void RemoveAllListeners()
        {
            listeners = null;
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            listeners?.Invoke(arg0);
        }
    }
}
