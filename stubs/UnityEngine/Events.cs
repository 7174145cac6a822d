// Stand-in for Unity's engine (UnityEngine.Events): UnityEvent and UnityAction. Runtime listeners, and the persistent calls that a scene or prefab holds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Runtime listeners are not serialized, so Instantiate gives a clone an event without them, as in Unity;
    /// persistent calls are, and a clone's calls target the clone's objects.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class PersistentCall
        {
            public Object m_Target;
            public MethodInfo m_Method;
        }

        [NonSerialized] private List<Delegate> m_Calls = new List<Delegate>();
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        private List<Delegate> Calls => m_Calls ??= new List<Delegate>();
        internal void Add(Delegate call) { if (call != null) Calls.Add(call); }
        internal void Remove(Delegate call) => Calls.RemoveAll(d => d.Equals(call));
        internal Delegate[] Snapshot() => Calls.ToArray();

        public void RemoveAllListeners() => Calls.Clear();

        internal void AddPersistent(Delegate call) => m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_Method = call.Method });

        /// <summary>Persistent calls run first; a destroyed target is skipped, as in Unity.</summary>
        internal void InvokePersistent(object[] args)
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray())
            {
                if (p.m_Target) p.m_Method.Invoke(p.m_Target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        /// <summary>Stand-in only (the editor's UnityEventTools.AddPersistentListener): a call to a component's method that the scene or prefab holds.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
