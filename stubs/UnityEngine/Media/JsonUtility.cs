// Stand-in for UnityEngine.JsonUtility (Unity engine core), over Newtonsoft.Json with Unity's rules:
// the public and [SerializeField] fields (never properties) of serializable types, base class first;
// enums as numbers; a null string, list or serializable class is written as "", [] or a default
// instance; nesting stops at depth 10 (a cycle of classes ends there); a UnityEngine.Object field is
// written as {"instanceID": id} and read back as the same object while it lives in this run, else null.
// ToJson(null) returns "".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<int, WeakReference<Object>> objects = new Dictionary<int, WeakReference<Object>>();
        static JsonUtility() { Engine.OnReset += objects.Clear; }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                WriteObject(obj, 0).WriteTo(w);
            return sw.ToString();
        }

        /// <summary>
        /// Only FromJson is given here; Unity also has FromJsonOverwrite, which fills an existing
        /// object, including a MonoBehaviour or ScriptableObject.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            object obj = New(typeof(T));
            JToken token;
            try { token = JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (token is JObject o) ReadObject(obj, o);
            return (T)obj;
        }

        // ---- which fields ----
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType, false));
        }
        private static bool Supported(Type t, bool element)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Supported(t.GetElementType(), true);
            if (IsList(t)) return !element && Supported(t.GetGenericArguments()[0], true);
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }
        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        private static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- writing ----
        private static JObject WriteObject(object obj, int depth)
        {
            var o = new JObject();
            foreach (var f in Fields(obj.GetType()))
            {
                var v = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
                if (v != null) o[f.Name] = v;
            }
            return o;
        }
        private static JToken WriteValue(object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                var u = v as Object;
                if (Object.IsNull(u)) return new JObject { ["instanceID"] = 0 };
                objects[u.GetInstanceID()] = new WeakReference<Object>(u);
                return new JObject { ["instanceID"] = u.GetInstanceID() };
            }
            if (t == typeof(string)) return (string)v ?? "";
            if (t.IsEnum) return Convert.ToInt64(v);
            if (t.IsPrimitive) return new JValue(v);
            if (t.IsArray || IsList(t))
            {
                var arr = new JArray();
                if (v != null) foreach (var e in (IEnumerable)v) { var x = WriteValue(e, ElementType(t), depth); if (x != null) arr.Add(x); }
                return arr;
            }
            return depth > MaxDepth ? null : WriteObject(v ?? New(t), depth);
        }

        // ---- reading (a field whose value does not fit its type is left as it was) ----
        private static void ReadObject(object obj, JObject o)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                var token = o[f.Name];
                if (token == null) continue;
                try { f.SetValue(obj, ReadValue(token, f.FieldType, f.GetValue(obj))); }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is JsonException || e is OverflowException) { }
            }
        }
        private static object ReadValue(JToken token, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                int id = token is JObject r ? (int?)r["instanceID"] ?? 0 : 0;
                return objects.TryGetValue(id, out var w) && w.TryGetTarget(out var u) && !Object.IsNull(u) && t.IsInstanceOfType(u) ? u : null;
            }
            if (t == typeof(string) || t.IsEnum || t.IsPrimitive) return token.ToObject(t);
            if (t.IsArray || IsList(t))
            {
                var items = ((JArray)token).Select(e => ReadValue(e, ElementType(t), null)).ToList();
                IList list = t.IsArray ? Array.CreateInstance(t.GetElementType(), items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
                return list;
            }
            if (!(token is JObject o)) return existing;
            var obj = existing ?? New(t);
            ReadObject(obj, o);
            return obj;
        }
    }
}
