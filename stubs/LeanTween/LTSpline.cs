// Stand-in for LeanTween's LTSpline (and the bezier path behind LeanTween.move with a Vector3[]): a
// Catmull-Rom spline through the points, the first and last being control points only; a point at a
// ratio of the length is found from a table of sampled lengths, so a tween along it keeps an even speed.
using System;
using UnityEngine;

public class LTSpline
{
    private const int Samples = 16;   // per segment
    private readonly Vector3[] pts;
    private readonly bool bezier;
    private readonly int segments;
    private readonly float[] lengths;   // length from the start to each sample
    /// <summary>The length of the path.</summary>
    internal float distance { get; }

    public LTSpline(params Vector3[] pts) : this(pts, false) { }

    /// <summary>With bezier, the points are groups of four: start, end control, start control, end.</summary>
    internal LTSpline(Vector3[] pts, bool bezier)
    {
        this.pts = pts;
        this.bezier = bezier;
        segments = bezier ? pts.Length / 4 : Math.Max(0, pts.Length - 3);
        if (bezier ? pts.Length % 4 != 0 || pts.Length == 0 : pts.Length < 4)
            Debug.LogError(bezier ? "LeanTween - a bezier path needs its points in groups of four" : "LeanTween - a spline needs at least four points");
        lengths = new float[segments * Samples + 1];
        for (int k = 0; k < segments * Samples; k++)   // within each segment only: a gap between groups adds nothing
            lengths[k + 1] = lengths[k] + (Eval(k / Samples, (k % Samples + 1f) / Samples) - Eval(k / Samples, (float)(k % Samples) / Samples)).magnitude;
        distance = lengths[lengths.Length - 1];
    }

    /// <summary>The point at `ratio` (0 to 1) of the length along the path.</summary>
    internal Vector3 Point(float ratio)
    {
        if (segments == 0) return pts.Length == 0 ? Vector3.zero : pts[pts.Length - 1];
        if (ratio <= 0f) return Eval(0, 0f);
        if (ratio >= 1f) return Eval(segments - 1, 1f);
        float d = ratio * distance;
        int k = 0;
        while (k < lengths.Length - 2 && lengths[k + 1] < d) k++;
        float span = lengths[k + 1] - lengths[k];
        return Eval(k / Samples, (k % Samples + (span > 0f ? (d - lengths[k]) / span : 0f)) / Samples);
    }

    private Vector3 Eval(int seg, float t)
    {
        float u = 1f - t;
        if (bezier)
        {
            int i = seg * 4;
            return pts[i] * (u * u * u) + pts[i + 2] * (3f * u * u * t) + pts[i + 1] * (3f * u * t * t) + pts[i + 3] * (t * t * t);
        }
        Vector3 p0 = pts[seg], p1 = pts[seg + 1], p2 = pts[seg + 2], p3 = pts[seg + 3];
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }
}
