// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<System.Delegate> m_Listeners = new List<System.Delegate>();

        protected void Add(System.Delegate call) { if (call != null) m_Listeners.Add(call); }

        // Removes every listener equal to call (same method on the same target), as Unity does.
        protected void Remove(System.Delegate call) { m_Listeners.RemoveAll(d => d.Equals(call)); }

        public void RemoveAllListeners() { m_Listeners.Clear(); }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected System.Delegate[] Calls() { return m_Listeners.ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (System.Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
