// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists (runtime and prefab-wired).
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

    public abstract class UnityEventBase
    {
        // Listeners wired in a prefab or scene file (with their fixed argument, if any): kept by Instantiate with the target remapped to the copy.
        readonly List<(Object target, MethodInfo method, object[] fixedArgs)> m_Persistent = new List<(Object, MethodInfo, object[])>();
        readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void AddPersistent(Object target, MethodInfo method, object[] fixedArgs) { m_Persistent.Add((target, method, fixedArgs)); }
        protected void Add(Delegate call) { m_Calls.Add(call); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice keeps one
        /// copy after a single call here, while Unity's RemoveListener removes every runtime call
        /// with the same target and method.
        /// </summary>
        protected void Remove(Delegate call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        protected void InvokeAll(object[] args)
        {
            foreach (var (target, method, fixedArgs) in m_Persistent.ToArray())
            {
                if (!target) continue;
                var ps = method.GetParameters();
                var pass = fixedArgs ?? ps.Select((p, i) => i < args.Length ? args[i] : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                EngineLoop.Call(target, method, pass);
            }
            foreach (var call in m_Calls.ToArray()) EngineLoop.Call(call.Target, call.Method, args);
        }

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (target, method, fixedArgs) in m_Persistent)
                copy.m_Persistent.Add((target != null && map.TryGetValue(target, out var t) ? t : target, method, fixedArgs));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokeAll(Array.Empty<object>()); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }

    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }

    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokeAll(new object[] { arg0, arg1, arg2, arg3 }); }
    }
}
