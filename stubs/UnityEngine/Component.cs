// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine core): the
// lifecycle messages, coroutines and Invoke, run by the frame loop of Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;
        internal void Attach(GameObject go) => _gameObject = go;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject != null ? _gameObject.name : base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        internal virtual void OnActivated() { }
        internal virtual void OnDeactivated() { }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => _gameObject.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken;
        internal bool enabledFired;   // OnEnable sent and OnDisable not yet

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) { if (awoken) FireEnable(); }
                else FireDisable();
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;

        internal override void OnActivated()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (_enabled) FireEnable();
        }
        internal override void OnDeactivated()
        {
            if (enabledFired) FireDisable();
            StopAll();
        }
        private void FireEnable()
        {
            if (enabledFired) return;
            enabledFired = true;
            Engine.Register(this);
            Messages.Send(this, "OnEnable");
        }
        internal void FireDisable()
        {
            if (!enabledFired) return;
            enabledFired = false;
            Messages.Send(this, "OnDisable");
        }
        internal virtual void StopAll() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Timer> invokes = new List<Engine.Timer>();

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Engine.Register(this);
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }
        internal override void StopAll()
        {
            StopAllCoroutines();
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);
        private void AddInvoke(string methodName, float time, float repeat)
        {
            Engine.Timer timer = null;
            timer = Engine.Schedule(time, () =>
            {
                if (destroyed) return;
                if (!Messages.Send(this, methodName))
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                if (repeat > 0f && !destroyed && !timer.cancelled) { timer.due += repeat; Engine.Reschedule(timer); }
                else invokes.Remove(timer);
            });
            timer.owner = this;
            timer.tag = methodName;
            invokes.Add(timer);
        }
        public void CancelInvoke()
        {
            foreach (var t in invokes) t.cancelled = true;
            invokes.Clear();
        }
        public void CancelInvoke(string methodName)
        {
            foreach (var t in invokes.Where(t => t.tag == methodName).ToArray()) { t.cancelled = true; invokes.Remove(t); }
        }
    }
}
