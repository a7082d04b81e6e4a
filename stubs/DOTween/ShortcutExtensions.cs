// Stand-in for DOTween (DG.Tweening): the DO* shortcuts the project calls on Unity objects. Each
// one tweens a property of its target and records the target for DOKill/DOPause/DORestart.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Float(Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue,
            float duration)
        {
            return DOTween.Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t,
                (a, b) => a + b), target);
        }

        private static TweenerCore<Vector3> Vector(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b), target);
        }

        private static Tweener Rotation(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration)
        {
            var tween = Vector(target, getter, setter, endValue, duration);
            tween.adjustEnd = (s, e) => new Vector3(s.x + Mathf.DeltaAngle(s.x, e.x), s.y + Mathf.DeltaAngle(s.y, e.y),
                s.z + Mathf.DeltaAngle(s.z, e.z));
            return tween;
        }

        #region Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.z, z =>
            {
                Vector3 p = target.position;
                p.z = z;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        /// <summary>Turns to the given euler angles the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotation(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotation(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue,
                duration);
        }

        #endregion

        #region Rigidbody

        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, target.MovePosition, endValue, duration);
        }

        /// <summary>Moves to endValue in a straight line while hopping numJumps arcs of jumpPower height.</summary>
        public static Tweener DOJump(this Rigidbody target, Vector3 endValue, float jumpPower, int numJumps,
            float duration)
        {
            // Real DOTween's DOJump returns a Sequence, but this stub returns a single Tweener.
            // Its lerp adds a parabolic hop on top of the straight path, 4·jumpPower·f·(1−f),
            // where f is the fraction of the current hop. For example, with 2 jumps at t = 0.25, f
            // is 0.5, so y rises by the full jumpPower. numJumps below 1 counts as 1.
            int jumps = Mathf.Max(1, numJumps);
            return DOTween.Add(new TweenerCore<Vector3>(() => target.position, target.MovePosition, endValue, duration,
                (a, b, t) =>
                {
                    Vector3 p = a + (b - a) * t;
                    float f = t * jumps % 1;
                    p.y += jumpPower * 4 * f * (1 - f);
                    return p;
                }, (a, b) => a + b) { ease = Ease.Linear }, target);
        }

        #endregion

        #region Fades

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        #endregion

        #region Control by target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => t.Kill(complete));
        }

        public static int DOPause(this Component target)
        {
            return DOTween.ForTarget(target, t => t.playing = false);
        }

        public static int DORestart(this Component target)
        {
            return DOTween.ForTarget(target, t => t.Restart());
        }

        #endregion
    }
}
