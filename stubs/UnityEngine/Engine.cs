// Stand-in for the Unity player loop (Unity engine core): the frame loop that the host (player/ or a
// test) advances, 60 frames a second of game time; Start, FixedUpdate, Update, coroutines, LateUpdate,
// timers (Invoke, delayed Destroy), end-of-frame destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> registered = new HashSet<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Action> endOfFrame = new List<Action>();
        private static readonly List<Action> afterFixed = new List<Action>();
        private static readonly List<Action> posted = new List<Action>();

        /// <summary>Where Debug.Log and the engine's own notices go.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by game code inside messages, logged and counted as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        private static readonly HashSet<string> seenFaults = new HashSet<string>();
        public static bool QuitRequested { get; internal set; }
        public static bool InFrame { get; private set; }

        /// <summary>Run after every MonoBehaviour Update (and its coroutines), before LateUpdate.</summary>
        public static event Action AfterUpdate;
        /// <summary>Run after the LateUpdates of each frame.</summary>
        public static event Action AfterLateUpdate;
        /// <summary>Run after each fixed step's FixedUpdates (the physics step hooks in here).</summary>
        public static event Action AfterFixedUpdate;
        /// <summary>Run when everything is torn down (Reset): plugin stand-ins clear their state.</summary>
        public static event Action OnReset;

        public static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToArray();
        public static IEnumerable<GameObject> RootObjects() => SceneObjects().Where(o => o.transform.parent == null);

        internal static void AddToScene(GameObject go)
        {
            foreach (var g in go.Walk(true))
            {
                if (g.inScene) continue;
                g.inScene = true;
                g.sceneGeneration = SceneManagement.SceneManager.generation;
                objects.Add(g);
            }
        }
        internal static void OnReparented(GameObject go, bool wasActive)
        {
            if (go.transform.parent != null && go.transform.parent.gameObject.inScene) AddToScene(go);
            bool now = go.activeInHierarchy;
            if (wasActive && !now) go.DeactivateTree();
            else if (!wasActive && now) go.ActivateTree();
        }
        internal static void Register(MonoBehaviour b) { if (registered.Add(b)) behaviours.Add(b); }
        internal static void Register(Behaviour b) { if (b is MonoBehaviour mb) Register(mb); }

        // ---- the frame ----
        public static void Step()
        {
            InFrame = true;
            try
            {
                Time.BeginFrame();
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.fixedDeltaTime > 0f)
                {
                    Time.BeginFixed();
                    RunStarts();
                    ForEach(b => Messages.Send(b, "FixedUpdate"));
                    AfterFixedUpdate?.Invoke();
                    foreach (var a in afterFixed.ToArray()) { afterFixed.Remove(a); a(); }
                    Time.EndFixed();
                }
                RunStarts();
                foreach (var a in posted.ToArray()) { posted.Remove(a); Guard(a); }
                ForEach(b => Messages.Send(b, "Update"));
                RunTimers();
                foreach (var b in behaviours.ToArray())
                    if (!b.destroyed) foreach (var c in b.coroutines.ToArray()) c.Tick();
                Guard(() => AfterUpdate?.Invoke());
                ForEach(b => Messages.Send(b, "LateUpdate"));
                Guard(() => AfterLateUpdate?.Invoke());
                foreach (var a in endOfFrame.ToArray()) { endOfFrame.Remove(a); Guard(a); }
                FlushDestroy();
                SceneManagement.SceneManager.EndOfFrame();
                PlayerPrefs.Flush();
                behaviours.RemoveAll(b => b.destroyed);
                registered.RemoveWhere(b => b.destroyed);
                objects.RemoveAll(o => o.destroyed);
            }
            finally { InFrame = false; }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 1e-3f));
        /// <summary>Advances frames until the condition holds or the time runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = Mathf.CeilToInt(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        private static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
        }
        private static void ForEach(Action<MonoBehaviour> send)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) send(b);
        }
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            // The same fault repeating every frame is printed once.
            string where = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            if (!seenFaults.Add(e.GetType().Name + e.Message + where)) return;
            Output(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        internal static void AtEndOfFrame(Action a) => endOfFrame.Add(a);
        /// <summary>Runs the host's action (a click, a tap) inside the next frame, before Update, as the
        /// event system does.</summary>
        public static void Post(Action a) => posted.Add(a);
        internal static void AfterFixedStep(Action a) => afterFixed.Add(a);

        // ---- timers (Invoke, Destroy(obj, t)); scaled time ----
        public sealed class Timer
        {
            internal float due; internal Action action; internal bool cancelled;
            internal Object owner; internal string tag; internal bool realtime;
        }
        internal static Timer Schedule(float delay, Action action, bool realtime = false)
        {
            var t = new Timer { due = (realtime ? Time.realtimeSinceStartup : Time.time) + delay, action = action, realtime = realtime };
            timers.Add(t);
            return t;
        }
        internal static void Reschedule(Timer t) { if (!timers.Contains(t)) timers.Add(t); }
        private static void RunTimers()
        {
            foreach (var t in timers.OrderBy(t => t.due).ToArray())
            {
                if (t.cancelled || (t.owner != null && t.owner.destroyed)) { timers.Remove(t); continue; }
                if ((t.realtime ? Time.realtimeSinceStartup : Time.time) + 1e-5f < t.due) continue;
                timers.Remove(t);
                Guard(t.action);
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o)
        {
            if (o.pendingDestroy) return;
            o.pendingDestroy = true;
            if (InFrame) destroyQueue.Add(o);
            else DestroyNow(o);
        }
        private static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) go.DeactivateTree();
                foreach (var g in go.Walk(true).Reverse().ToArray())
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken) Guard(() => Messages.Send(b, "OnDestroy"));
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                var parent = go.transform.parent;
                if (parent != null) Guard(() => go.transform.SetParentRaw(null));
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.enabledFired) b.FireDisable();
                    b.StopAll();
                    if (b.awoken) Guard(() => Messages.Send(b, "OnDestroy"));
                }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too) and resets time, input, timers
        /// and the plugin stand-ins: a clean engine for the next test or start.</summary>
        public static void Reset()
        {
            // Teardown may create objects (a singleton fetched in OnDisable): they go too.
            for (int pass = 0; pass < 5 && RootObjects().Any(); pass++)
                foreach (var go in RootObjects().ToArray()) Guard(() => DestroyNow(go));
            objects.Clear(); behaviours.Clear(); registered.Clear(); destroyQueue.Clear();
            timers.Clear(); endOfFrame.Clear(); afterFixed.Clear(); posted.Clear(); Exceptions.Clear(); seenFaults.Clear();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
            Guard(() => OnReset?.Invoke());
        }

        /// <summary>Ends the game as the player closes: OnApplicationQuit to every live behaviour, then
        /// PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Send(b, "OnApplicationQuit");
            PlayerPrefs.Flush();
        }

        /// <summary>Loads the first scene at once, outside the frame loop, as the player starts.</summary>
        public static void Boot(string firstScene) => SceneManagement.SceneManager.LoadNow(firstScene);

        /// <summary>The path of an object in its hierarchy, "Root/Child/Leaf".</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) parts.Insert(0, t.name);
            return string.Join("/", parts);
        }
    }

    /// <summary>Unity's messages: methods found by name on a behaviour's class and its bases, whatever
    /// their access; an IEnumerator result is started as a coroutine.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(Flags).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
                // Unity's own classes define no messages the game could receive.
                if (t.Namespace == "UnityEngine" && t.Assembly == typeof(Engine).Assembly && (t == typeof(MonoBehaviour) || t == typeof(Behaviour))) { m = null; break; }
            }
            cache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls the message if the behaviour has it; false when it has none.</summary>
        internal static bool Send(object b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator e && b is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy && name != "OnDisable" && name != "OnDestroy")
                    mb.StartCoroutine(e);
            }
            catch (Exception e) { Engine.LogException(e); }
            return true;
        }
    }
}
