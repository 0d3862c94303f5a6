using System;
using UnityEngine;

namespace garvirel
{
    /// <summary>
    /// Easing functions in three forms:
    /// (t, b, c, d) - Penner form: value at elapsed time t of a change c from b over duration d;
    /// (t, d) - the eased ratio 0..1 at time t of duration d (t is clamped to 0..d);
    /// (start, end, value) - the eased value between start and end at normalised time value.
    /// Every curve is built from its "in" shape on 0..1: out is the mirrored in, in-out the in for
    /// the first half and the out for the second.
    /// </summary>
    public static class Ease
    {
        // "In" shapes on 0..1.
        private static float Quad(float p) => p * p;
        private static float Cubic(float p) => p * p * p;
        private static float Quart(float p) => p * p * p * p;
        private static float Quint(float p) => p * p * p * p * p;
        private static float Sine(float p) => 1f - (float)Math.Cos(p * Math.PI / 2);
        private static float Expo(float p) => p <= 0f ? 0f : (float)Math.Pow(2, 10 * (p - 1));
        private static float Circ(float p) => 1f - (float)Math.Sqrt(1 - p * p);
        private static float Bounce(float p) => 1f - BounceOut(1f - p);
        private static float Elastic(float p) =>
            p <= 0f ? 0f : p >= 1f ? 1f : -(float)(Math.Pow(2, 10 * (p - 1)) * Math.Sin((p - 1.075) * 2 * Math.PI / 0.3));

        private static float BounceOut(float p)
        {
            const float k = 7.5625f;
            if (p < 1 / 2.75f) return k * p * p;
            if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return k * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return k * p * p + 0.9375f; }
            p -= 2.625f / 2.75f;
            return k * p * p + 0.984375f;
        }

        private static float Out(Func<float, float> shape, float p) => 1f - shape(1f - p);
        private static float InOut(Func<float, float> shape, float p) =>
            p < 0.5f ? shape(2 * p) / 2 : 1f - shape(2 - 2 * p) / 2;

        // (a) Penner form.
        public static float Linear(float t, float b, float c, float d) => b + c * t / d;
        public static float EaseInQuad(float t, float b, float c, float d) => b + c * Quad(t / d);
        public static float EaseOutQuad(float t, float b, float c, float d) => b + c * Out(Quad, t / d);
        public static float EaseInOutQuad(float t, float b, float c, float d) => b + c * InOut(Quad, t / d);
        public static float EaseInCubic(float t, float b, float c, float d) => b + c * Cubic(t / d);
        public static float EaseOutCubic(float t, float b, float c, float d) => b + c * Out(Cubic, t / d);
        public static float EaseInOutCubic(float t, float b, float c, float d) => b + c * InOut(Cubic, t / d);
        public static float EaseInQuart(float t, float b, float c, float d) => b + c * Quart(t / d);
        public static float EaseOutQuart(float t, float b, float c, float d) => b + c * Out(Quart, t / d);
        public static float EaseInOutQuart(float t, float b, float c, float d) => b + c * InOut(Quart, t / d);
        public static float EaseInQuint(float t, float b, float c, float d) => b + c * Quint(t / d);
        public static float EaseOutQuint(float t, float b, float c, float d) => b + c * Out(Quint, t / d);
        public static float EaseInOutQuint(float t, float b, float c, float d) => b + c * InOut(Quint, t / d);
        public static float EaseInSine(float t, float b, float c, float d) => b + c * Sine(t / d);
        public static float EaseOutSine(float t, float b, float c, float d) => b + c * Out(Sine, t / d);
        public static float EaseInOutSine(float t, float b, float c, float d) => b + c * InOut(Sine, t / d);
        public static float EaseInExpo(float t, float b, float c, float d) => b + c * Expo(t / d);
        public static float EaseOutExpo(float t, float b, float c, float d) => b + c * Out(Expo, t / d);
        public static float EaseInOutExpo(float t, float b, float c, float d) => b + c * InOut(Expo, t / d);
        public static float EaseInCirc(float t, float b, float c, float d) => b + c * Circ(t / d);
        public static float EaseOutCirc(float t, float b, float c, float d) => b + c * Out(Circ, t / d);
        public static float EaseInOutCirc(float t, float b, float c, float d) => b + c * InOut(Circ, t / d);

        // (b) Ratio form.
        public static float EaseInCubic(float t, float d) => Cubic(Mathf.Clamp01(t / d));
        public static float EaseInOutCubic(float t, float d) => InOut(Cubic, Mathf.Clamp01(t / d));

        // (c) Start, end and normalised time.
        public static float EaseInBounce(float start, float end, float value) => start + (end - start) * Bounce(value);
        public static float EaseOutBounce(float start, float end, float value) => start + (end - start) * BounceOut(value);
        public static float EaseInOutBounce(float start, float end, float value) => start + (end - start) * InOut(Bounce, value);
        public static float EaseInElastic(float start, float end, float value) => start + (end - start) * Elastic(value);
        public static float EaseOutElastic(float start, float end, float value) => start + (end - start) * Out(Elastic, value);
        public static float EaseInOutElastic(float start, float end, float value) => start + (end - start) * InOut(Elastic, value);
    }
}
