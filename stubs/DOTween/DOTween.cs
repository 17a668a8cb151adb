// Stand-in for the DOTween library (written for this project, not DOTween's code): the transform
// tweens the game's scripts start, run over game time by the host's once-a-frame tween step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        InOutBounce
    }

    /// <summary>A running tween of one Vector3 property of a transform.</summary>
    public class Tween
    {
        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 startValue, endValue;
        internal float duration, delay;
        internal double elapsed;
        internal float jumpPower;
        internal int numJumps;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, killed;

        internal Tween()
        {
        }

        internal Vector3 Evaluate(float t)
        {
            float e = Easing.Evaluate(ease, t);
            Vector3 value = startValue + (endValue - startValue) * e;
            if (numJumps > 0)
            {
                value.y += jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * numJumps * e));
            }
            return value;
        }

        /// <summary>Advances by dt; true once the tween is finished.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            // A small margin keeps frame sums such as 120 x 1/60 from falling a hair short.
            if (elapsed + 1e-5 < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            double run = elapsed - delay;
            float t = run + 1e-5 >= duration ? 1f : Mathf.Clamp01((float)(run / duration));
            if (t >= 1f)
            {
                setter(endValue);
                return true;
            }
            setter(Evaluate(t));
            return false;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    /// <summary>Chained settings; each returns the tween it was given.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the target to the given value now and tweens it back to where it was.</summary>
        public static T From<T>(this T tween) where T : Tween
        {
            if (tween.started || tween.target == null)
            {
                return tween;
            }
            Vector3 current = tween.getter();
            tween.startValue = tween.endValue;
            tween.endValue = current;
            tween.started = true;
            tween.setter(tween.startValue);
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }
    }

    /// <summary>The transform shortcuts the scripts call.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = WithY(target.position, v.y), new Vector3(0f, endValue, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition, v => target.localPosition = WithY(target.localPosition, v.y), new Vector3(0f, endValue, 0f), duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition, v => target.localPosition = WithZ(target.localPosition, v.z), new Vector3(0f, 0f, endValue), duration);
        }

        /// <summary>Moves to the end point in world space with numJumps arcs of height jumpPower.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Tweener tween = DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration);
            tween.jumpPower = jumpPower;
            tween.numJumps = Math.Max(1, numJumps);
            return tween;
        }

        /// <summary>As DOJump, in the parent's space.</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Tweener tween = DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
            tween.jumpPower = jumpPower;
            tween.numJumps = Math.Max(1, numJumps);
            return tween;
        }

        static Vector3 WithY(Vector3 v, float y)
        {
            v.y = y;
            return v;
        }

        static Vector3 WithZ(Vector3 v, float z)
        {
            v.z = z;
            return v;
        }
    }

    /// <summary>The running tweens, advanced by Host.TweenStep and dropped by Host.ResetTweens.</summary>
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Host.TweenStep += Update;
            Host.ResetTweens += KillAll;
        }

        public static void KillAll()
        {
            foreach (Tween tween in _tweens)
            {
                tween.killed = true;
            }
            _tweens.Clear();
        }

        internal static Tweener Add(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener
            {
                target = target,
                getter = getter,
                setter = setter,
                endValue = endValue,
                duration = duration
            };
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.killed = true;
            _tweens.Remove(tween);
        }

        static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    Remove(tween);
                    continue;
                }
                bool done;
                try
                {
                    done = tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Remove(tween);
                    Report(e);
                    continue;
                }
                if (done)
                {
                    Remove(tween);
                    try
                    {
                        tween.onComplete?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            }
        }

        static void Report(Exception e)
        {
            Host.Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : 0.5f + OutBounce(2f * t - 1f) * 0.5f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>Reaches the end at t = 0.2, 0.6 and 1, falling back less each time.</summary>
        static float OutBounce(float t)
        {
            return 1f - (1f - t) * (1f - t) * Mathf.Abs(Mathf.Cos(2.5f * Mathf.PI * t));
        }
    }
}
