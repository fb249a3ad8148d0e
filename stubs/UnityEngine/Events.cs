// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent(s) holding listeners that
// run in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// The listener list shared by the event types. Invoke works on a copy, so a listener that
    /// adds or removes listeners changes only later invocations.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Serialised like inspector-wired (persistent) listeners, so a copy made by Instantiate keeps them,
        // pointed at the copies.
        [SerializeField] List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            (calls ??= new List<Delegate>()).Add(call);
        }

        protected Delegate[] CurrentCalls() => calls == null ? Array.Empty<Delegate>() : calls.ToArray();

        public void RemoveAllListeners() => calls?.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (Delegate call in CurrentCalls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in CurrentCalls()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
