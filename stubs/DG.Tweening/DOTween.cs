// Stand-in for DOTween (DG.Tweening): tweens that move, scale, recolour and shake their targets
// over their duration as the engine stand-in steps frames (default ease OutQuad; shakes end where
// they started), with SetDelay, OnComplete, OnStepComplete, Complete, TogglePause and DOPause.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, delayElapsed;
        internal bool paused, killed, started;
        internal TweenCallback onComplete, onStepComplete;
        internal abstract void Start();
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            if (killed || paused) return;
            UnityEngine.Object u = target as UnityEngine.Object;
            if (!ReferenceEquals(u, null) && u == null) { killed = true; return; }
            if (delayElapsed < delay) { delayElapsed += dt; if (delayElapsed < delay) return; dt = delayElapsed - delay; }
            if (!started) { started = true; Start(); }
            elapsed += dt;
            if (elapsed >= duration) Finish();
            else Apply(elapsed / duration);
        }

        internal void Finish()
        {
            if (killed) return;
            if (!started) { started = true; Start(); }
            Apply(1f);
            killed = true;
            if (onStepComplete != null) onStepComplete();
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        internal override void Start() { if (begin != null) begin(); }
        internal override void Apply(float t) { apply(t); }
    }

    /// <summary>
    /// An empty component in this stub. In DOTween it builds and plays a tween from its inspector
    /// settings.
    /// </summary>
    public sealed class DOTweenAnimation : MonoBehaviour { }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply)
        {
            if (!hooked) { hooked = true; Engine.TweenUpdate += Update; }
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            active.Add(t);
            return t;
        }
        static void Update(float dt)
        {
            foreach (Tween t in active.ToArray()) t.Advance(dt);
            active.RemoveAll(t => t.killed);
        }
        public static void KillAll() { foreach (Tween t in active) t.killed = true; active.Clear(); }
        public static int Pause(object target)
        {
            int n = 0;
            foreach (Tween t in active) if (t.target == target && !t.paused) { t.paused = true; n++; }
            return n;
        }
        internal static float OutQuad(float t) { return -t * (t - 2f); }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * DOTween.OutQuad(t); }

        /// <summary>
        /// snapping is ignored here and in DOLocalMoveY; in DOTween, true rounds the tweened values
        /// to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(target, duration, () => from = target.localPosition, t => target.localPosition = Lerp(from, endValue, t));
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, from + (endValue - from) * DOTween.OutQuad(t), p.z);
            });
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.one;
            return DOTween.Add(target, duration, () => from = target.localScale, t => target.localScale = Lerp(from, endValue, t));
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }
        public static int DOPause(this Component target) { return DOTween.Pause(target); }

        /// <summary>Random offsets that shrink to nothing (fadeOut) and end at the start value.</summary>
        static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = Vector3.zero;
            int steps = Math.Max(1, (int)(vibrato * duration));
            int lastStep = -1;
            Vector3 offset = Vector3.zero;
            return DOTween.Add(target, duration, () => from = get(), t =>
            {
                if (t >= 1f) { set(from); return; }
                int step = (int)(t * steps);
                if (step != lastStep)
                {
                    lastStep = step;
                    float k = fadeOut ? 1f - t : 1f;
                    offset = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * k;
                }
                set(from + offset);
            });
        }
        /// <summary>
        /// randomness and snapping are ignored in this stub. In DOTween, randomness varies the
        /// shake's direction and snapping rounds to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, fadeOut, () => target.localPosition, v => target.localPosition = v);
        }
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, fadeOut, () => target.localEulerAngles, v => target.localEulerAngles = v);
        }
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, fadeOut, () => target.localScale, v => target.localScale = v);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color from = Color.white;
            return DOTween.Add(target, duration, () => from = target.color, t => target.color = Color.Lerp(from, endValue, DOTween.OutQuad(t)));
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { t.Finish(); }
        public static void TogglePause(this Tween t) { t.paused = !t.paused; }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }
}
