// Stand-in for UnityEngine.Animator (Unity engine core): keeps parameters and triggers; a trigger or
// Play(name) enters the state of that name, whose normalizedTime then advances with game time and reaches
// 1 after one play (a state lasts Animator.StateLength seconds unless the scene file sets stateLengths).
// Animation events have no source here: the scene file may name, per state, a method that the state
// sends to the object's components when it ends ("events": {"state": "Method"}); a key "state?Param=value"
// sends only while that parameter holds that value. "next": {"state": "other"} moves on to another state
// when the state ends (an exit-time transition; keys as for events). Shown again, it restarts in the state
// the file names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => string.Equals(stateName, name, StringComparison.OrdinalIgnoreCase)
                                           || (stateName != null && name.EndsWith("." + stateName, StringComparison.OrdinalIgnoreCase));
    }

    public class AnimationClip : Object { }

    public class Animator : Behaviour
    {
        public const float DefaultStateLength = 1f;
        [SerializeField] private string state = "Entry";
        [SerializeField] private Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        [SerializeField] private Dictionary<string, string> events = new Dictionary<string, string>();
        [SerializeField] private Dictionary<string, string> next = new Dictionary<string, string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private float stateTime;
        private bool eventSent;
        private static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        /// <summary>The state the animator is in (what a trigger or Play moved it to).</summary>
        public string CurrentState => state;

        public static int StringToHash(string name)
        {
            int h = name.GetHashCode();
            hashes[h] = name;
            return h;
        }
        private static string NameOf(int hash) => hashes.TryGetValue(hash, out var n) ? n : hash.ToString();

        public void SetTrigger(string name) { parameters[name] = true; Enter(name); }
        public void SetTrigger(int id) => SetTrigger(NameOf(id));
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); stateTime = normalizedTime * Length(state); }

        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = state, normalizedTime = stateTime / Length(state) };

        private float Length(string s) => stateLengths.TryGetValue(s, out var l) && l > 0f ? l : DefaultStateLength;

        // As in Unity, an animator shown again (or re-enabled) starts over in its default state.
        private string entryState;
        private void OnEnable()
        {
            if (entryState == null) entryState = state;
            else Enter(entryState);
        }

        private void Enter(string s)
        {
            state = s;
            stateTime = 0f;
            eventSent = false;
        }

        private void Advance(float dt)
        {
            stateTime += dt * speed;
            if (eventSent || stateTime < Length(state)) return;
            eventSent = true;
            string method = ForState(events), following = ForState(next);
            if (following != null) Enter(following);
            if (method != null) gameObject.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
        }

        private string ForState(Dictionary<string, string> d) =>
            d.FirstOrDefault(e => e.Key == state || e.Key.StartsWith(state + "?") && Holds(e.Key.Substring(state.Length + 1))).Value;

        private bool Holds(string condition)
        {
            var kv = condition.Split('=');
            return parameters.TryGetValue(kv[0], out var v) && string.Equals(v.ToString(), kv[1], StringComparison.OrdinalIgnoreCase);
        }

        private static readonly List<Animator> all = new List<Animator>();
        public Animator()
        {
            if (all.Count == 0) Engine.AfterUpdate -= AdvanceAll;
            if (all.Count == 0) Engine.AfterUpdate += AdvanceAll;
            all.Add(this);
        }
        private static void AdvanceAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray())
                if (a.isActiveAndEnabled) a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
}
