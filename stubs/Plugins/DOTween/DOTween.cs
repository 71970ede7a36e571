// Stands in for DOTween's entry class (DG.Tweening.DOTween): makes tweens and runs the playing ones on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InOutSine, OutQuad }

    public static class DOTween
    {
        static readonly List<Tween> playing = new List<Tween>();
        static readonly Action update = Update;

        /// <summary>
        /// Empty here; DOTween's Init sets up its settings and the component that updates tweens.
        /// </summary>
        public static void Init()
        {
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Tweens made here or by the shortcut methods run only once Play is called on them;
        /// DOTween by default starts each new tween by itself.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        internal static void Add(Tween t)
        {
            if (t.killed || t.nested || playing.Contains(t)) return;
            playing.Add(t);
            // Engine.Reset clears the event's handlers, so the handler is hooked again on each play, never twice.
            Engine.FrameUpdate -= update;
            Engine.FrameUpdate += update;
        }

        internal static void KillTarget(object target, bool complete)
        {
            foreach (Tween t in playing.ToArray())
                if (t.target == target) t.Kill(complete);
        }

        internal static void Remove(Tween t)
        {
            playing.Remove(t);
        }

        static void Update()
        {
            foreach (Tween t in playing.ToArray())
                if (!t.killed) t.Update(Time.deltaTime);
        }
    }
}
