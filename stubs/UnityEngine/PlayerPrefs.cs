// Stand-in for UnityEngine.PlayerPrefs (Unity engine core): kept in one JSON file so that a save
// survives a restart. The file is PlayerPrefs.FilePath: the PLAYERPREFS_FILE environment variable,
// else PlayerPrefs.json in the working directory; a test points it at a file of its own.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
        private static bool dirty;

        public static string FilePath
        {
            get => filePath;
            set { Flush(); filePath = value; values = null; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(filePath))
                {
                    foreach (var p in JObject.Parse(File.ReadAllText(filePath)).Properties())
                        values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
                                       : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>()
                                       : p.Value.Value<string>();
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Values[key] = value; dirty = true; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; dirty = true; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
        public static void Save() { dirty = true; Flush(); }

        /// <summary>Writes the file if anything changed; the frame loop calls it at the end of each frame.</summary>
        public static void Flush()
        {
            if (!dirty || values == null) return;
            dirty = false;
            var dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
