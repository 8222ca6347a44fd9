// Stand-in for Unity's UnityEngine.Events (engine not available here): runtime listeners plus persistent calls,
// the ones a scene or prefab sets up, which Instantiate copies with their targets remapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Unity's UnityEventBase also has RemoveAllListeners and the GetPersistentEventCount family,
    /// and Unity offers a UnityEvent with four arguments; this stub has none of them, though
    /// UnityAction here takes up to four.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall { public Object target; public MethodInfo method; public object[] args; }

        [NonSerialized] internal List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(Object target, MethodInfo method, object[] args = null) =>
            persistent.Add(new PersistentCall { target = target, method = method, args = args });

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall { target = map.TryGetValue(p.target, out var t) ? t : p.target, method = p.method,
                    args = p.args?.Select(a => a is Object o && map.TryGetValue(o, out var m) ? m : a).ToArray() });
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            try
            {
                foreach (var p in persistent.ToList())
                {
                    if (!p.target) continue;
                    int n = p.method.GetParameters().Length;
                    p.method.Invoke(p.target, p.args ?? (n == 0 ? null : args.Take(n).ToArray()));
                }
                foreach (var d in listeners.ToList()) d.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>
        /// RemoveListener drops only one matching delegate here, so a listener added twice stays
        /// once; Unity removes every runtime call with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(arg0, arg1, arg2);
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>What the editor does when a call is wired in the inspector; the host uses it to compose scenes and prefabs.</summary>
    public static class UnityEventTools
    {
        static UnityEngine.Object Target(Delegate call) => call.Target as UnityEngine.Object
            ?? throw new ArgumentException("A persistent call needs a UnityEngine.Object target: " + call.Method.Name);

        public static void AddPersistentListener(UnityEvent e, UnityAction call) => e.AddPersistent(Target(call), call.Method);
        public static void AddPersistentListener<T0>(UnityEvent<T0> e, UnityAction<T0> call) => e.AddPersistent(Target(call), call.Method);
        public static void AddVoidPersistentListener(UnityEventBase e, UnityAction call) => e.AddPersistent(Target(call), call.Method);
        public static void AddIntPersistentListener(UnityEventBase e, UnityAction<int> call, int argument) => e.AddPersistent(Target(call), call.Method, new object[] { argument });
        public static void AddStringPersistentListener(UnityEventBase e, UnityAction<string> call, string argument) => e.AddPersistent(Target(call), call.Method, new object[] { argument });
        public static void AddBoolPersistentListener(UnityEventBase e, UnityAction<bool> call, bool argument) => e.AddPersistent(Target(call), call.Method, new object[] { argument });
        public static void AddObjectPersistentListener<T>(UnityEventBase e, UnityAction<T> call, T argument) where T : UnityEngine.Object => e.AddPersistent(Target(call), call.Method, new object[] { argument });
    }
}
