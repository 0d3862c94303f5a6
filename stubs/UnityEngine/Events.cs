// Stand-in for UnityEngine.Events (Unity engine core): UnityAction and UnityEvent. Invoke runs the
// persistent calls a scene file sets (target object and method name; on a GameObject target a method of its
// components, else of the GameObject itself, e.g. SetActive), then a snapshot of the runtime listeners
// taken when it starts, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;
        internal void Invoke(object dynamicArg)
        {
            if (Object.IsNull(target)) return;
            var go = target as GameObject;
            var targets = go != null ? go.components.Cast<object>().Append(go) : new object[] { target };
            foreach (var t in targets)
            {
                var m = t.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                         .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null) continue;
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : argument != null ? Convert.ChangeType(argument, ps[0].ParameterType) : dynamicArg;
                m.Invoke(t, ps.Length == 0 ? null : new[] { arg });
                return;
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target.name);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> listeners = new List<Delegate>();

        protected void AddDelegate(Delegate d) { if (d != null) listeners.Add(d); }
        protected void RemoveDelegate(Delegate d) => listeners.Remove(d);
        public void RemoveAllListeners() => listeners.Clear();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].method;
        internal int ListenerCount => listeners.Count + m_PersistentCalls.Count;

        protected void InvokeAll(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args.Length > 0 ? args[0] : null);
            foreach (var d in listeners.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}
