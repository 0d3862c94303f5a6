// Stand-in for UnityEngine.Object (Unity engine core): names, Unity's null for destroyed objects,
// Instantiate, Destroy, DontDestroyOnLoad and the FindObjectOfType family.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        private string _name = "";
        internal bool destroyed;
        internal bool pendingDestroy;

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// The ID is the runtime's identity hash code, which two live objects can share; Unity
        /// gives each live object its own instance ID.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives the bare type name, as "Player (GameObject)", where Unity prints the full name, as
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => GetInstanceID();

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                if (original is ScriptableObject so) return Serialization.CloneAsset(so);
                // Any other object becomes a new instance of its type with only the name carried
                // over; Unity's Instantiate copies the object's data.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Serialization.CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            Serialization.RemapReferences(map);
            // Attached without activation: Awake runs below, once the copy's references are set.
            if (parent != null) clone.transform.SetParentRaw(parent);
            if (pos.HasValue) { clone.transform.position = pos.Value; clone.transform.rotation = rot.Value; }
            else if (parent != null && worldStays) { clone.transform.position = source.transform.position; clone.transform.rotation = source.transform.rotation; }
            if (parent == null || parent.gameObject.inScene) Engine.AddToScene(clone);
            clone.ActivateTree();
            return original is GameObject ? clone : map[original];
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.Schedule(t, () => Destroy(obj, 0f));
            else Engine.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// The flag is ignored, unlike Unity, which refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // This marks the root of any object, while Unity's DontDestroyOnLoad works only for
            // root GameObjects or their components.
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { result.Add(go); continue; }
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }
    }
}
