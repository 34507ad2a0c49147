// Stand-in for Unity's events (UnityEngine.Events): UnityAction delegates and UnityEvent with
// listeners added at run time. Invoke calls the persistent (serialized) calls of a no-argument or one-argument event,
// each a public method on a target object, taking the event's argument (a dynamic call) or none, then every listener
// in the order added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }

        readonly List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        // The public method of that name taking the event's arguments (Unity's dynamic call), else none.
        internal MethodInfo FindMethod(Type targetType, string name)
        {
            Type[] arguments = Type.EmptyTypes;
            for (var t = GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UnityEvent<>)) arguments = t.GetGenericArguments();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            return targetType.GetMethod(name, flags, null, arguments, null) ?? targetType.GetMethod(name, flags, null, Type.EmptyTypes, null);
        }

        protected void InvokePersistentCalls(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
                if (call.m_Target)
                {
                    var method = FindMethod(call.m_Target.GetType(), call.m_MethodName);
                    method?.Invoke(call.m_Target, method.GetParameters().Length == 0 ? null : args);
                }
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Listeners.RemoveAll(d => d.Equals(call));
        }

        // A copy, so that a listener may add or remove listeners while the event is invoked.
        protected Delegate[] Calls()
        {
            return m_Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate d in Calls())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(arg0);
            foreach (Delegate d in Calls())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

        /// <summary>
        /// Persistent calls are never run for this event or the three-argument one. Unity's Invoke
        /// runs the serialized persistent calls for these events as well, before the runtime
        /// listeners.
        /// </summary>
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Calls())
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }
}
