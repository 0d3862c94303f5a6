// Stand-in for UnityEngine.SceneManagement (Unity engine core): a scene is built from its plain JSON
// file Scenes/<name>.json beside the program (copied from src/Scenes); loading one destroys the objects
// of the old scene except those kept with DontDestroyOnLoad. Scenes/build.txt lists the build order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
        internal static AsyncOperation Done() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public string path => "Assets/Scenes/" + name + ".unity";
        public bool IsValid() => name != null;
        public GameObject[] GetRootGameObjects() => Engine.RootObjects().Where(g => !g.dontDestroyOnLoad).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>The folder the scene files are read from: Scenes/ beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Scenes");
        private static Scene active;
        private static string queued;
        private static readonly List<(AsyncOperation op, string name)> loading = new List<(AsyncOperation, string)>();
        internal static int generation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Always 1, since only one scene is ever loaded here, whereas Unity counts every loaded
        /// scene.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => BuildOrder().Count;

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => active.name == name ? active : default;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Exists(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return; }
            // The mode is ignored, so Additive also destroys the old scene, unlike Unity, which
            // keeps it loaded beside the new one.
            if (Engine.InFrame) queued = sceneName; else LoadNow(sceneName);
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (!Exists(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded."); return null; }
            loading.Add((op, sceneName));
            return op;
        }

        private static List<string> BuildOrder()
        {
            var f = Path.Combine(Root, "build.txt");
            return File.Exists(f) ? File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l.Length > 0).ToList() : new List<string>();
        }
        private static string NameOf(int index) { var b = BuildOrder(); return index >= 0 && index < b.Count ? b[index] : "#" + index; }
        private static bool Exists(string name) => FileOf(name) != null;
        // Scene names match whatever their case, as in Unity.
        private static string FileOf(string name) => Directory.Exists(Root) ? Directory.GetFiles(Root, "*.json")
            .OrderBy(f => Path.GetFileNameWithoutExtension(f) == name ? 0 : 1)
            .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;

        /// <summary>Called by the frame loop at the end of each frame: advances async loads (progress
        /// stops at 0.9 while activation is held) and performs a queued load.</summary>
        internal static void EndOfFrame()
        {
            foreach (var (op, name) in loading.ToArray())
            {
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loading.Clear();
                    LoadNow(name);
                    op.Finish();
                    return;
                }
            }
            if (queued != null) { var n = queued; queued = null; LoadNow(n); }
        }

        internal static void LoadNow(string name)
        {
            var file = FileOf(name);
            name = Path.GetFileNameWithoutExtension(file);
            var data = JObject.Parse(File.ReadAllText(file));
            foreach (var go in Engine.RootObjects().Where(g => !g.dontDestroyOnLoad).ToArray()) Engine.DestroyNow(go);
            generation++;
            var index = BuildOrder().IndexOf(name);
            active = new Scene { name = name, buildIndex = index };
            Time.LevelLoaded();
            var roots = Serialization.BuildScene(data, file);
            foreach (var r in roots) Engine.AddToScene(r);
            foreach (var r in roots) r.ActivateTree();
            Debug.Log("[scene] loaded " + name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset() { active = default; queued = null; loading.Clear(); }
    }
}
