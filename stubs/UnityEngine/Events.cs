// Stand-in for UnityEngine.Events: UnityEvent with zero to two arguments. As in Unity, a listener
// whose target object has been destroyed is skipped, and listeners added or removed during an
// Invoke take effect from the next Invoke.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) { calls.Add(call); }

        protected void Remove(Delegate call)
        {
            calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }

        public void RemoveAllListeners() { calls.Clear(); }

        protected IEnumerable<T> Live<T>() where T : Delegate
        {
            foreach (var c in calls.ToList())
            {
                if (c.Target is Object o && o == null) continue;
                yield return (T)c;
            }
        }

        /// <summary>
        /// Runtime listeners are copied here too, each one re-pointed through map when its target
        /// is a key, whereas Unity's Instantiate copies only persistent listeners.
        /// </summary>
        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in calls)
                copy.calls.Add(c.Target is Object o && map.TryGetValue(o, out var target) ? Delegate.CreateDelegate(c.GetType(), target, c.Method) : c);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (var c in Live<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var c in Live<UnityAction<T0>>()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Live<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}
