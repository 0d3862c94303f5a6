namespace lnrgame
{
    /// <summary>
    /// Penner-form easing (elapsed t, start b, change c, duration d) used by the chapter menu;
    /// the curves are garvirel.Ease's.
    /// </summary>
    public static class Ease
    {
        public static float EaseInCubic(float t, float b, float c, float d) => garvirel.Ease.EaseInCubic(t, b, c, d);
        public static float EaseInOutSine(float t, float b, float c, float d) => garvirel.Ease.EaseInOutSine(t, b, c, d);
    }
}
