// Stand-in for DOTween (DG.Tweening): the shortcut tweens the scripts start (DOColor on UI graphics,
// DOLocalMove, DOMove, DOScale) with SetEase and OnComplete. They run on the engine's frame loop in game
// time from the value found when they start; at the end the exact end value is set, then OnComplete fires.
// A tween whose target is destroyed stops silently. A zero duration ends at the next tween update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCubic, InOutBack }

    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        internal Ease ease = Ease.OutQuad;   // DOTween's default ease
        internal TweenCallback onComplete;
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private readonly int createdFrame;
        private float elapsed;
        private bool started;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
            createdFrame = Engine.InFrame ? Time.frameCount : -1;
            if (!hooked)
            {
                hooked = true;
                Engine.AfterUpdate += Tick;
                Engine.OnReset += running.Clear;
            }
            running.Add(this);
        }

        private static void Tick()
        {
            foreach (var tween in running.ToArray())
            {
                if (!running.Contains(tween)) continue;
                if (tween.target == null) { running.Remove(tween); continue; }   // destroyed: stop silently
                try
                {
                    if (!tween.started) { tween.started = true; tween.begin(); }
                    // Time counts from the frame that created the tween.
                    if (Time.frameCount != tween.createdFrame) tween.elapsed += Time.deltaTime;
                    if (tween.elapsed + 1e-5f < tween.duration) { tween.apply(Evaluate(tween.ease, tween.elapsed / tween.duration)); continue; }
                    running.Remove(tween);
                    tween.apply(1f);
                }
                catch (Exception e) { running.Remove(tween); Debug.LogException(e); continue; }
                try { tween.onComplete?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // The cubic and back curves are LeanTween's (stubs/LeanTween).
        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.OutCubic: return LeanTween.Ease(LeanTweenType.easeOutCubic, t);
                case Ease.InOutBack: return LeanTween.Ease(LeanTweenType.easeInOutBack, t);
                default: return t;
            }
        }

        // Interpolation without clamping (the Back ease overshoots); a ratio of exactly 1 gives the end value.
        internal static float Lerp(float a, float b, float t) => t == 1f ? b : a + (b - a) * t;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default;
            return new Tweener(target, duration, () => from = target.color, t => target.color = Tween.Lerp(from, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, endValue, duration, snapping, () => target.localPosition, v => target.localPosition = v);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, endValue, duration, snapping, () => target.position, v => target.position = v);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Move(target, endValue, duration, false, () => target.localScale, v => target.localScale = v);

        private static Tweener Move(Transform target, Vector3 end, float duration, bool snapping, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = get(), t =>
            {
                var v = Tween.Lerp(from, end, t);
                set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
            });
        }
    }
}
