// Stands in for Unity's coroutine scheduler and yield instructions, and for MonoBehaviour.InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_Frame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    internal enum Phase { Fixed, Frame, EndOfFrame }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            co.m_Stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.Uncaught(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.m_Stack.Push((IEnumerator)y); continue; }
                co.m_Wait = y;
                co.m_Frame = Time.frameCount;
                if (y is WaitForSeconds) co.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            if (running.Count == 0) return;
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && match(co)) Finish(co);
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, phase)) { co.m_Wait = null; Step(co); }
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (phase == Phase.Fixed) return w is WaitForFixedUpdate;
            if (phase == Phase.EndOfFrame) return w is WaitForEndOfFrame;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return co.m_Frame < Time.frameCount && Time.time >= co.m_ResumeAt;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            var custom = w as CustomYieldInstruction;
            if (custom != null)
            {
                try { return !custom.keepWaiting; }
                catch (Exception e) { Debug.Uncaught(e); return true; }
            }
            return co.m_Frame < Time.frameCount;
        }

        internal static void Clear() { running.Clear(); }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            entries.Add(new Entry { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => ReferenceEquals(e.owner, owner) && e.method == method);
        }

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.owner.m_Destroyed) { entries.Remove(e); continue; }
                if (Time.time < e.next || !e.owner.gameObject.activeInHierarchy) continue;
                if (e.rate > 0f) e.next += e.rate;
                else entries.Remove(e);
                // When the named method can't be found, nothing runs and nothing is logged; Unity
                // logs an error that the method couldn't be called.
                MethodInfo m = Messages.Find(e.owner.GetType(), e.method, 0);
                if (m != null) Scene.Send(e.owner, m);
            }
        }

        internal static void Clear() { entries.Clear(); }
    }
}
