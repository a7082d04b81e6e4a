// Stand-in for DOTween (DG.Tweening): the tween classes. A Tweener moves one value from its start
// (read when it starts, after its delay) to its end over its duration along an Ease curve; a
// Sequence plays the tweens appended to it one after another. Loops, From, SetRelative and
// onComplete (fired once, at the end of the last loop) work as the project uses them.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The curves the project names, plus OutQuad, the default of a Tweener.</summary>
    public enum Ease { Linear, OutQuad, OutCubic, InBack, OutBack, OutBounce, Flash }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal Sequence parent;
        internal float delay, duration;
        internal int loops = 1; // -1: forever
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, isFrom, started, completed, killed, playing = true;
        internal float position; // time since the tween began (or restarted), delay included

        internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : duration * loops);

        /// <summary>True once the Unity object the tween animates has been destroyed.</summary>
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Reads the start value (and resolves From/SetRelative) when the tween starts.</summary>
        protected abstract void Startup();

        /// <summary>Sets the animated value at eased progress e of loop number loop.</summary>
        protected abstract void Apply(float e, int loop);

        /// <summary>Puts the tween at `time` (delay included): starts it if due, sets its value and
        /// fires onComplete once when the last loop ends.</summary>
        internal void Goto(float time)
        {
            position = time;
            if (time < delay) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time - delay, frac = 1;
            int loop;
            bool done = false;
            if (duration <= 0 || (loops > 0 && t >= duration * loops - 1e-5f))
            {
                done = loops > 0;
                loop = Math.Max(loops, 1) - 1;
            }
            else
            {
                loop = (int)(t / duration);
                frac = t / duration - loop;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1 - frac;
            Apply(Evaluate(ease, frac), loopType == LoopType.Incremental ? loop : 0);
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal void Restart()
        {
            if (killed) return;
            if (started) Apply(0, 0);
            position = 0;
            completed = false;
            playing = true;
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete && !completed && loops > 0) Goto(FullDuration);
            killed = true;
        }

        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.OutQuad: return t * (2 - t);
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InBack: return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
                case Ease.OutBack: t -= 1; return t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t; // Linear; Flash without a flash count (the project never gives one) runs straight
            }
        }
    }

    /// <summary>A tween of one value through a getter and a setter.</summary>
    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _lerp; // unclamped: overshooting eases pass the end
        private readonly Func<T, T, T> _add;
        private T _start, _end;
        internal Func<T, T, T> adjustEnd; // e.g. the shortest way round for rotations

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            this.duration = duration;
            _lerp = lerp;
            _add = add;
        }

        protected override void Startup()
        {
            _start = _getter();
            if (isRelative) _end = _add(_start, _end);
            if (isFrom) (_start, _end) = (_end, _start);
            if (adjustEnd != null && !isRelative) _end = adjustEnd(_start, _end);
        }

        // An Incremental loop n runs from start + n*(end-start), which the unclamped lerp gives directly.
        protected override void Apply(float e, int loop) => _setter(_lerp(_start, _end, e + loop));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>Adds the tween at the end of the sequence; the sequence plays it from now on.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null || t.killed) return this;
            t.parent = this;
            _items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.FullDuration;
            return this;
        }

        protected override void Startup()
        {
        }

        protected override void Apply(float e, int loop)
        {
            float time = e >= 1 ? float.MaxValue : e * duration; // at the end every part ends
            foreach (var item in _items)
            {
                Tween t = item.Value;
                if (t.killed || t.TargetGone || (time < item.Key && !t.started)) continue;
                t.Goto(Math.Max(0, time - item.Key));
            }
        }
    }
}
