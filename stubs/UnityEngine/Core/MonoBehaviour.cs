// Stands in for UnityEngine.MonoBehaviour: script base with messages, coroutines and repeated invokes.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnabledState, m_Started, m_Registered;
        Messages m_Messages;

        internal Messages messages { get { return m_Messages ?? (m_Messages = Messages.For(GetType())); } }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 1) ?? Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Coroutines.Start(this, r as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_Method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.m_Routine == routine); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        /// <summary>
        /// Only the named form exists here; Unity also has CancelInvoke() with no argument, which
        /// cancels all invokes.
        /// </summary>
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
    }
}
