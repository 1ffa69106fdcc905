// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener wired in the scene or prefab (target + method name): copied with the object by Instantiate and pointed at the copy.
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;      // fixed argument, or null to pass the event's own argument
        public bool hasArgument;
    }

    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners only; a copy made by Instantiate starts without them, as in Unity.
        [System.NonSerialized] protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        // As wiring a listener in the inspector: target.methodName() or target.methodName(arg), the argument fixed or the event's.
        public void AddPersistentListener(Object target, string methodName) => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (c.target == null || string.IsNullOrEmpty(c.methodName)) continue;
                object[] args = c.hasArgument ? new[] { c.argument } : eventArgs;
                MethodInfo m = Find(c.target.GetType(), c.methodName, args.Length) ?? Find(c.target.GetType(), c.methodName, 0);
                if (m == null) { Debug.LogError("UnityEvent: no method " + c.methodName + " on " + c.target); continue; }
                Host.Invoke(m, c.target, m.GetParameters().Length == 0 ? null : args);
            }
        }

        static MethodInfo Find(System.Type t, string name, int count)
        {
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == count) return m;
            return null;
        }

        // Listeners run on a snapshot, so they may add or remove listeners during the call.
        protected System.Delegate[] Snapshot() => listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
