// Stand-in for DOTween (DG.Tweening): the DOTween entry class and its updater. Every tween joins
// the run list when made and starts on the updater's next Update (a hidden "[DOTween]" object
// with a MonoBehaviour, made on first use and kept across scenes), which advances it by
// Time.deltaTime. A tween dies after its onComplete, when killed, or quietly once its target
// object is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static DOTweenComponent _updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t,
                (a, b) => a + b), null);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence(), null);
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (_updater == null) // first use, or the engine destroyed every object
            {
                Tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _updater = go.AddComponent<DOTweenComponent>();
            }
            tween.target = target;
            Tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                if (t.TargetGone) t.killed = true;
                else if (t.playing)
                {
                    t.Goto(t.position + deltaTime);
                    if (t.completed) t.killed = true;
                }
            }
            Tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        /// <summary>Runs `action` on every live tween (not inside a sequence) of `target`.</summary>
        internal static int ForTarget(object target, System.Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.killed || t.parent != null || !ReferenceEquals(t.target, target)) continue;
                action(t);
                count++;
            }
            return count;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value becomes an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        /// <summary>The tween runs from the given value to the current one.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.isFrom = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }
}
