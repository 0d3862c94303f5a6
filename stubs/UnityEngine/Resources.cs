// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity engine core): reads the
// Resources folder that the build copies from src/Resources. A text file loads as a TextAsset, a
// .prefab file as a GameObject, an .asset file as a ScriptableObject; art (sprites, sounds, materials...)
// loads as a blank placeholder named after its path, since the art is not in this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        /// <summary>The folder Resources.Load reads: Resources/ beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] TextExtensions = { ".json", ".txt", ".xml", ".bytes", ".csv", "" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out var hit) && !Object.IsNull(hit)) return hit;
            var result = LoadUncached(path, type);
            if (result != null) cache[key] = result;
            return result;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/')))
                            .Where(x => x != null).ToArray();
        }
        /// <summary>
        /// Nothing is unloaded, and the operation is already finished when returned, where Unity
        /// frees assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
        /// <summary>
        /// Does nothing, so the asset stays in the cache and later loads return the same object,
        /// where Unity unloads it from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        internal static void ClearCache() => cache.Clear();

        private static Object LoadUncached(string path, Type type)
        {
            string basePath = Path.Combine(Root, path);
            string prefab = basePath + ".prefab", asset = basePath + ".asset";
            bool wantsGameObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (File.Exists(prefab) && (wantsGameObject || type == typeof(Object)))
            {
                var go = Serialization.BuildPrefab(JObject.Parse(File.ReadAllText(prefab)), prefab);
                go.name = Path.GetFileName(path);
                return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            }
            if (File.Exists(asset) && (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object)))
            {
                var so = Serialization.BuildAsset(JObject.Parse(File.ReadAllText(asset)), asset);
                so.name = Path.GetFileName(path);
                return type.IsInstanceOfType(so) ? so : null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (var ext in TextExtensions)
                    if (File.Exists(basePath + ext))
                        return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
            }
            if (IsArt(type))
            {
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = Path.GetFileName(path);
                return art;
            }
            return null;
        }

        private static bool IsArt(Type type) =>
            !type.IsAbstract && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset)
            && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
            && type.GetConstructor(Type.EmptyTypes) != null;
    }
}
