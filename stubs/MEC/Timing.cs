// Stand-in for More Effective Coroutines (MovementEffects.Timing): IEnumerator<float> coroutines run on
// the engine's frame loop, belonging to no GameObject (they survive scene loads). A yielded float is the
// time to resume at (WaitForSeconds) or "next frame"; WaitUntilDone runs another coroutine to its end
// before resuming. The first step runs at once. CallDelayed counts real time, so it fires while paused.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>Both run on the frame's update; a RealtimeUpdate coroutine waits in real time.</summary>
    public enum Segment { Update, RealtimeUpdate }

    /// <summary>
    /// Each coroutine is held in one static list with an id, and a handle is just that id, so
    /// IsRunning and the kills look it up there. Tick, hooked once onto the engine's after-update,
    /// steps each routine whose child has finished or whose resume time has come. A NaN yield
    /// together with a child left by WaitUntilDone makes the caller wait on that child. Finish
    /// marks a routine done and removes it, so a kill during its own step ends it.
    /// </summary>
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int id;
        internal CoroutineHandle(int id) { this.id = id; }
        public bool IsRunning => id != 0 && Timing.IsRunning(this);
        public bool Equals(CoroutineHandle other) => id == other.id;
        public override bool Equals(object obj) => obj is CoroutineHandle h && h.id == id;
        public override int GetHashCode() => id;
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a.id == b.id;
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a.id != b.id;
    }

    public class Timing : MonoBehaviour
    {
        private sealed class Routine
        {
            public int id; public IEnumerator<float> body; public string tag; public int? layer; public Segment segment;
            public float resumeAt; public Routine waitingOn; public bool done;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static int nextId;
        private static Routine pendingChild;
        private static Segment current = Segment.Update;
        private static bool hooked;

        public static float WaitForOneFrame => float.NegativeInfinity;

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.AfterUpdate += Tick;
            Engine.OnReset += () => routines.Clear();
        }

        private static float Now(Segment s) => s == Segment.RealtimeUpdate ? Time.realtimeSinceStartup : Time.time;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => Run(coroutine, Segment.Update, null, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) => Run(coroutine, Segment.Update, null, tag);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, int layer) => Run(coroutine, Segment.Update, layer, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment) => Run(coroutine, segment, null, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag) => Run(coroutine, segment, null, tag);

        private static CoroutineHandle Run(IEnumerator<float> body, Segment segment, int? layer, string tag)
        {
            if (body == null) return default;
            Hook();
            var r = new Routine { id = ++nextId, body = body, tag = tag, layer = layer, segment = segment };
            routines.Add(r);
            Step(r);
            return new CoroutineHandle(r.id);
        }

        private static void Step(Routine r)
        {
            bool moved;
            var outer = current;
            current = r.segment;
            try { moved = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Finish(r); return; }
            finally { current = outer; }
            if (r.done) return;
            if (!moved) { Finish(r); return; }
            float y = r.body.Current;
            if (float.IsNaN(y) && pendingChild != null) { r.waitingOn = pendingChild; pendingChild = null; r.resumeAt = float.NegativeInfinity; }
            else r.resumeAt = y;
        }
        private static void Finish(Routine r) { r.done = true; routines.Remove(r); }

        private static void Tick()
        {
            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (r.waitingOn != null) { if (!r.waitingOn.done) continue; r.waitingOn = null; }
                else if (Now(r.segment) + 1e-5f < r.resumeAt) continue;
                Step(r);
            }
        }

        public static float WaitForSeconds(float waitTime) => Now(current) + waitTime;
        public static float WaitUntilDone(IEnumerator<float> newCoroutine)
        {
            var h = RunCoroutine(newCoroutine);
            var child = routines.FirstOrDefault(x => x.id == h.id);
            if (child == null) return WaitForOneFrame;   // it ran to its end at once
            pendingChild = child;
            return float.NaN;
        }
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            var child = routines.FirstOrDefault(x => x.id == otherCoroutine.id);
            if (child == null) return WaitForOneFrame;
            pendingChild = child;
            return float.NaN;
        }

        public static int KillCoroutines() { int n = routines.Count; foreach (var r in routines.ToArray()) Finish(r); return n; }
        public static int KillCoroutines(string tag) => Kill(r => r.tag == tag);
        public static int KillCoroutines(int layer) => Kill(r => r.layer == layer);
        public static int KillCoroutines(CoroutineHandle handle) => Kill(r => r.id == handle.id);
        private static int Kill(Func<Routine, bool> which)
        {
            var hit = routines.Where(which).ToArray();
            foreach (var r in hit) Finish(r);
            return hit.Length;
        }
        internal static bool IsRunning(CoroutineHandle h) => routines.Any(r => r.id == h.id);

        public static CoroutineHandle CallDelayed(float delay, Action action) => Run(Delayed(delay, action), Segment.RealtimeUpdate, null, null);
        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }
    }
}
