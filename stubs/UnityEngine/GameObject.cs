// Stand-in for UnityEngine.GameObject (Unity engine core): components, active state, tags, layers,
// Find by name or path, and the activation that sends Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        internal bool isTemplate;          // a prefab asset: never active, never updated
        internal bool dontDestroyOnLoad;
        internal bool inScene;
        internal int sceneGeneration;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool addToScene, bool rect = false)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (addToScene) Engine.AddToScene(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        internal Transform ReplaceTransform(Transform t)
        {
            components[components.IndexOf(_transform)] = t;
            t.CopyFrom(_transform);
            _transform = t;
            t.Attach(this);
            return t;
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf) return false;
                var p = _transform.parent;
                if (p != null) return p.gameObject.activeInHierarchy;
                return !isTemplate && inScene;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf || destroyed) return;
            bool was = activeInHierarchy;
            if (!value && was) DeactivateTree();
            _activeSelf = value;
            if (value && !was && activeInHierarchy) ActivateTree();
        }

        /// <summary>Sends Awake/OnEnable to this subtree, parents first, as it becomes active.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || c.gameObject != this) continue;
                if (!activeInHierarchy) return;
                c.OnActivated();
            }
            foreach (Transform child in _transform.Children())
                child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (var c in components.ToArray()) c.OnDeactivated();
            foreach (Transform child in _transform.Children())
                if (child.gameObject._activeSelf) child.gameObject.DeactivateTree();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
                return _transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (!isTemplate) Serialization.FillPlaceholders(c, 0);
            if (activeInHierarchy) c.OnActivated();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            Walk(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Walk(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            // This walks every parent whatever its active state; Unity's GetComponentInParent
            // without includeInactive skips components on inactive objects.
            for (var t = _transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        /// <summary>
        /// includeInactive is ignored, so inactive parents are searched too, whereas Unity skips
        /// them unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>This object and its descendants in hierarchy order.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in _transform.Children())
                foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && Messages.Send(mb, methodName, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        /// <summary>Finds an active object by name, or by a path "a/b" matched against the end of its
        /// hierarchy path ("/a/b" matches from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go.MatchesPath(parts, rooted)) return go;
            }
            return null;
        }
        internal bool MatchesPath(string[] parts, bool rooted)
        {
            Transform t = _transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i]) return false;
                t = t.parent;
            }
            return !rooted || t == null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag just gives an empty array here; Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Every shape but Sphere gets a BoxCollider, and a type that is not found is skipped;
            // Unity gives capsules and cylinders a CapsuleCollider and planes and quads a
            // MeshCollider.
            foreach (var name in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : "BoxCollider" })
            {
                var t = Serialization.FindType(name);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }
    }
}
