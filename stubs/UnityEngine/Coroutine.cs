// Stand-in for Unity's coroutines and yield instructions (Unity engine core): nested IEnumerators run
// to completion, WaitForSeconds uses scaled time, any other value waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>
    /// Unity derives this from CustomYieldInstruction, so it is also an IEnumerator with
    /// keepWaiting; here it is a plain YieldInstruction that Coroutine.Step recognises by its type.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Realtime, Other, Queued }
        private readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal Wait waitKind;
        private float until;
        private Func<bool> ready;
        private int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Checked once a frame after Update: resumes when its wait is over.</summary>
        internal void Tick()
        {
            if (done || waitKind == Wait.Queued || steppedFrame == Time.frameCount) return;
            switch (waitKind)
            {
                case Wait.Seconds: if (Time.time + 1e-5f < until) return; break;
                case Wait.Realtime: if (Time.realtimeSinceStartup + 1e-5f < until) return; break;
                case Wait.Other: if (!ready()) return; break;
            }
            Step();
        }

        internal void Step()
        {
            if (done) return;
            steppedFrame = Time.frameCount;
            while (true)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: waitKind = Wait.Seconds; until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: waitKind = Wait.Realtime; until = Time.realtimeSinceStartup + w.seconds; return;
                    case WaitForEndOfFrame _: waitKind = Wait.Queued; Engine.AtEndOfFrame(Resume); return;
                    case WaitForFixedUpdate _: waitKind = Wait.Queued; Engine.AfterFixedStep(Resume); return;
                    case Coroutine c: waitKind = Wait.Other; ready = () => c.done; return;
                    case AsyncOperation op: waitKind = Wait.Other; ready = () => op.isDone; return;
                    default: waitKind = Wait.Frame; return;
                }
            }
        }
        private void Resume()
        {
            if (done || owner.destroyed) return;
            waitKind = Wait.Frame;
            Step();
        }
    }
}
