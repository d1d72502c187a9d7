// Stand-in for Unity's engine: UnityEvent and UnityAction (listeners kept in a list, invoked in order).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TCall> where TCall : Delegate
    {
        private readonly List<TCall> listeners = new List<TCall>();

        public void AddListener(TCall call) { listeners.Add(call); }
        public void RemoveListener(TCall call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected TCall[] Listeners() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners()) a(arg0); }
    }
}
