// Part of a plain headless stand-in for the Unity engine (not the real engine): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>An event whose listeners are plain delegates, called in the order they were added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) listeners.Add(call); }

        /// <summary>Listeners as they are when the call starts: ones added meanwhile count from the next call.</summary>
        protected Delegate[] Snapshot() { return listeners.ToArray(); }

        /// <summary>For Instantiate's deep copy: a copy whose listeners on a copied object call the copy.</summary>
        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>();
            foreach (var d in listeners)
            {
                object target = d.Target == null ? null : remap(d.Target);
                copy.listeners.Add(target != null && !ReferenceEquals(target, d.Target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method)
                    : d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction d in Snapshot()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Snapshot()) d(arg0); }
    }
}
