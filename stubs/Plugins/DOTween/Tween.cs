// Stands in for DOTween's tween classes (DG.Tweening.Tween, Tweener, Sequence): a tween moves a value from its start to its end over its duration.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, killed, nested;
        internal float sequenceStart;
        float elapsed;

        internal float FullDuration { get { return delay + duration * Math.Max(loops, 1); } }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        internal abstract void Startup();

        // time: seconds into one loop, 0 to duration.
        internal abstract void Apply(float time);

        // time: seconds since the tween began, its delay included; true once it has reached its end.
        internal bool Goto(float time)
        {
            if (time < delay) return false;
            float t = time - delay;
            if (!started)
            {
                started = true;
                Startup();
            }
            if (loops >= 0 && t >= duration * Math.Max(loops, 1))
            {
                Apply(duration);
                return true;
            }
            Apply(duration > 0 ? t % duration : 0);
            return false;
        }

        internal void Update(float deltaTime)
        {
            if (TargetDestroyed)
            {
                Kill();
                return;
            }
            elapsed += deltaTime;
            if (Goto(elapsed)) Complete();
        }

        internal void Complete()
        {
            killed = true;
            DOTween.Remove(this);
            if (onComplete != null) onComplete();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Apply(duration);
                Complete();
                return;
            }
            killed = true;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float time)
        {
            setter(lerp(startValue, endValue, Eased(duration > 0 ? time / duration : 1)));
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * t)) / 2;
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Insert(t, duration);
        }

        public Sequence Join(Tween t)
        {
            return Insert(t, lastStart);
        }

        Sequence Insert(Tween t, float at)
        {
            DOTween.Remove(t);
            t.nested = true;
            t.sequenceStart = at;
            tweens.Add(t);
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// A nested tween stays killed once it completes, so a looping sequence plays it only in
        /// its first loop; DOTween rewinds and replays the nested tweens on every loop of a
        /// sequence.
        /// </summary>
        internal override void Apply(float time)
        {
            foreach (Tween t in tweens)
                if (!t.killed && !t.TargetDestroyed && t.Goto(time - t.sequenceStart)) t.Complete();
        }
    }
}
