// Stand-in for LeanTween (global LeanTween, LTDescr, LeanTweenType; DentedPixel.LTEditor.LeanTweenVisual):
// the tweens the scripts start (scale, rotate, move along an axis, to a point or along a path), run on the
// engine's frame loop in game time from the value found when they start; at the end the exact end value is
// set, then onComplete fires (after the last loop; a loop count of -1 loops until cancel). A tween whose
// object is destroyed stops silently; starting one on a destroyed object returns null, as LeanTween does.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutCubic, easeInOutCubic, easeInOutCirc, easeOutBack, easeInOutBack }

public class LTDescr
{
    internal readonly GameObject gameObject;
    internal float time, passed, distance = -1f, speed = -1f;
    internal int loopCount, createdFrame;
    internal bool started, orientToPath;
    internal LeanTweenType tweenType = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdate, apply;
    internal Action begin;   // reads the start value (and sets a path's distance for setSpeed)

    internal LTDescr(GameObject gameObject, float time)
    {
        this.gameObject = gameObject; this.time = time;
        createdFrame = Engine.InFrame ? Time.frameCount : -1;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// <summary>Called each update with the eased ratio of the tween.</summary>
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
    public LTDescr setEaseInOutCirc() => setEase(LeanTweenType.easeInOutCirc);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEaseInOutBack() => setEase(LeanTweenType.easeInOutBack);
    /// <summary>Units a second: when the tween starts, its time becomes the distance (the path's length) / speed.</summary>
    public LTDescr setSpeed(float speed) { this.speed = speed; return this; }
    /// <summary>A path tween turns the object to face the way it moves.</summary>
    public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }
    /// <summary>How many times the tween plays, restarting from its start value; -1 for ever.</summary>
    public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; return this; }

    /// <summary>Advances one frame; true when the tween has finished.</summary>
    internal bool Update()
    {
        if (!started)
        {
            started = true;
            begin();
            if (speed > 0f && distance >= 0f) time = distance / speed;
        }
        if (Time.frameCount != createdFrame) passed += Time.deltaTime;   // time counts from the creating frame
        if (passed + 1e-5f >= time && (loopCount > 1 || loopCount < 0) && time > 0f)
        {
            if (loopCount > 1) loopCount--;
            passed = Math.Max(0f, passed - time);   // restarts from the start value
        }
        else if (passed + 1e-5f >= time)
        {
            apply(1f);
            onUpdate?.Invoke(1f);
            return true;
        }
        float ratio = LeanTween.Ease(tweenType, passed / time);
        apply(ratio);
        onUpdate?.Invoke(ratio);
        return false;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static bool hooked;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Vector(Tr(gameObject), to, time, t => t.localScale, (t, v) => t.localScale = v);
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Vector(rectTrans, to, time, t => ((RectTransform)t).anchoredPosition3D, (t, v) => ((RectTransform)t).anchoredPosition3D = v);
    public static LTDescr moveX(GameObject gameObject, float to, float time) =>
        Axis(Tr(gameObject), 0, to, time, false, t => t.position, (t, v) => t.position = v);
    public static LTDescr moveX(RectTransform rectTrans, float to, float time) =>
        Axis(rectTrans, 0, to, time, false, t => ((RectTransform)t).anchoredPosition3D, (t, v) => ((RectTransform)t).anchoredPosition3D = v);
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) =>
        Axis(Tr(gameObject), 0, to, time, false, t => t.localPosition, (t, v) => t.localPosition = v);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
        Axis(Tr(gameObject), 1, to, time, false, t => t.localPosition, (t, v) => t.localPosition = v);
    public static LTDescr rotateY(GameObject gameObject, float to, float time) =>
        Axis(Tr(gameObject), 1, to, time, true, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) =>
        Axis(Tr(gameObject), 2, to, time, true, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v);

    /// <summary>Turns the object by `add` degrees about its local axis.</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        if (gameObject == null) return null;
        var tr = gameObject.transform;
        Quaternion from = Quaternion.identity;
        var d = new LTDescr(gameObject, time);
        d.begin = () => from = tr.localRotation;
        d.apply = r => tr.localRotation = from * Quaternion.AngleAxis(Lerp(0f, add, r), axis);
        return Add(d);
    }

    /// <summary>Moves the object (world position) along bezier curves given in groups of four points:
    /// start, end control, start control, end (LeanTween's order); each group starts a new curve.</summary>
    public static LTDescr move(GameObject gameObject, Vector3[] to, float time) => move(gameObject, new LTSpline(to, true), time);

    /// <summary>Moves the object (world position) along the spline at an even speed.</summary>
    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
    {
        if (gameObject == null) return null;
        var tr = gameObject.transform;
        var d = new LTDescr(gameObject, time);
        d.begin = () => d.distance = to.distance;
        d.apply = r =>
        {
            Vector3 was = tr.position, now = to.Point(r);
            tr.position = now;
            if (d.orientToPath && (now - was).sqrMagnitude > 1e-12f) tr.rotation = Quaternion.LookRotation(now - was);
        };
        return Add(d);
    }

    /// <summary>Stops every tween of the object without calling its onComplete.</summary>
    public static void cancel(GameObject gameObject) => tweens.RemoveAll(d => ReferenceEquals(d.gameObject, gameObject));

    // Easing values: the value at ratio `val` between start and end.
    public static float easeOutExpo(float start, float end, float val) => (end - start) * (1f - Mathf.Pow(2f, -10f * val)) + start;
    public static float easeOutBack(float start, float end, float val, float overshoot = 1f)
    {
        float s = 1.70158f * overshoot;
        val -= 1f;
        return (end - start) * (val * val * ((s + 1f) * val + s) + 1f) + start;
    }
    public static float easeInBack(float start, float end, float val, float overshoot = 1f)
    {
        float s = 1.70158f * overshoot;
        return (end - start) * val * val * ((s + 1f) * val - s) + start;
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (1f + Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f))) / 2f;
            case LeanTweenType.easeOutBack: return easeOutBack(0f, 1f, t);
            case LeanTweenType.easeInOutBack:
                const float s = 1.70158f * 1.525f;
                t *= 2f;
                if (t < 1f) return 0.5f * t * t * ((s + 1f) * t - s);
                t -= 2f;
                return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
            default: return t;
        }
    }

    // Interpolation without clamping (the Back eases overshoot); a ratio of exactly 1 gives the end value.
    private static float Lerp(float a, float b, float t) => t == 1f ? b : a + (b - a) * t;

    private static Transform Tr(GameObject gameObject) => gameObject == null ? null : gameObject.transform;

    private static LTDescr Vector(Transform tr, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        if (tr == null) return null;
        Vector3 from = default;
        var d = new LTDescr(tr.gameObject, time);
        d.begin = () => from = get(tr);
        d.apply = r => set(tr, new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r)));
        return Add(d);
    }

    /// <summary>Tweens one component of a vector; for an angle the end is whichever of to, to - 360 and
    /// to + 360 lies nearest the start, so a wobble from -6 to 6 does not turn the long way.</summary>
    private static LTDescr Axis(Transform tr, int axis, float to, float time, bool angle, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        if (tr == null) return null;
        float from = 0f, end = to;
        var d = new LTDescr(tr.gameObject, time);
        d.begin = () =>
        {
            from = get(tr)[axis];
            if (angle)
                foreach (float e in new[] { to - 360f, to + 360f })
                    if (Math.Abs(e - from) < Math.Abs(end - from)) end = e;
        };
        d.apply = r => { var v = get(tr); v[axis] = Lerp(from, end, r); set(tr, v); };
        return Add(d);
    }

    private static LTDescr Add(LTDescr d)
    {
        if (!hooked)
        {
            hooked = true;
            Engine.AfterUpdate += Update;
            Engine.OnReset += tweens.Clear;
        }
        tweens.Add(d);
        return d;
    }

    private static void Update()
    {
        foreach (var d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;   // cancelled by an earlier callback
            if (d.gameObject == null) { tweens.Remove(d); continue; }   // destroyed: stop silently
            try
            {
                if (!d.Update()) continue;
                tweens.Remove(d);
            }
            catch (Exception e) { tweens.Remove(d); Debug.LogException(e); continue; }
            try { d.onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace DentedPixel.LTEditor
{
    /// <summary>The editor-made tween component; the scripts only look for it.</summary>
    public class LeanTweenVisual : MonoBehaviour { }
}
