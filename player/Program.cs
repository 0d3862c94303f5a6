// The player: loads the first scene, advances the frame loop and takes typed input lines on standard
// input, printing what the game logs and what `show` asks for. Input lines:
//   wait SECONDS      run the game for that much game time (60 frames a second)
//   click OBJECT      tap a UI object (a name or a path such as Canvas/Panel/OK; OBJECT#N the N-th of
//                     like-named ones) and run one frame
//   touch X Y         put a finger down (or move it) at a screen point; release lifts it
//   swipe left|right|up|down
//   key NAME          press and release a key (a UnityEngine.KeyCode name, e.g. Escape)
//   show [OBJECT]     print the texts shown under the object (all scenes' objects without one)
//   scene             print the active scene and its root objects
//   where OBJECT      print an active object's world position and rotation
//   load SCENE        load a scene by name (objects kept from earlier scenes stay) and run one frame
//   quit              end
// The finger also drives the Rewired touch pad: its offset from where it went down, in half screens,
// is the "Horizontal Axis" and "Vertical Axis" actions.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string first = args.Length > 0 ? args[0] : "Intro";
        Engine.Boot(first);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try { if (!Run(parts, line.Trim())) break; }
            catch (Exception e) { Console.WriteLine("player: " + e.Message); }
        }
        Engine.Quit();
        return 0;
    }

    private static bool Run(string[] p, string line)
    {
        string rest = line.Substring(p[0].Length).Trim();
        switch (p[0])
        {
            case "quit": return false;
            case "wait": Engine.RunSeconds(float.Parse(p[1])); break;
            case "click":
                var target = Find(rest);
                if (target == null) { Console.WriteLine("player: no active object " + rest); break; }
                Engine.Post(() => { if (!EventSystem.Click(target)) Console.WriteLine("player: nothing to click on " + rest); });
                Engine.Step();
                break;
            case "touch":
                Touch(new Vector2(float.Parse(p[1]), float.Parse(p[2])));
                Engine.Step();
                break;
            case "release": Touch(null); Engine.Step(); break;
            case "swipe":
                var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
                var dir = p[1] switch { "left" => Vector2.left, "right" => Vector2.right, "up" => Vector2.up, "down" => Vector2.down, _ => throw new ArgumentException("swipe left|right|up|down") };
                for (int i = 0; i <= 6; i++) { Touch(from + dir * (Screen.width * 0.06f * i)); Engine.Step(); }
                Touch(null); Engine.Step();
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true);
                Input.PressKey(key); Engine.Step();
                Input.ReleaseKey(key); Engine.Step();
                break;
            case "show":
                var root = rest.Length == 0 ? null : Find(rest);
                if (rest.Length > 0 && root == null) { Console.WriteLine("player: no active object " + rest); break; }
                foreach (var go in root == null ? Engine.RootObjects().SelectMany(r => Walk(r)) : Walk(root))
                    foreach (var c in go.GetComponents<Component>())
                    {
                        var prop = c.GetType().GetProperty("text", typeof(string));
                        if (prop != null && c is Behaviour b && b.enabled) Console.WriteLine(Engine.PathOf(go) + ": " + prop.GetValue(c));
                    }
                break;
            case "scene":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                foreach (var go in Engine.RootObjects())
                    Console.WriteLine("  " + go.name + (go.activeSelf ? "" : " (inactive)"));
                break;
            case "load": SceneManager.LoadScene(rest); Engine.Step(); break;
            case "where":
                var w = Find(rest);
                if (w == null) { Console.WriteLine("player: no active object " + rest); break; }
                Console.WriteLine(Engine.PathOf(w) + ": position " + w.transform.position + " rotation " + w.transform.eulerAngles);
                break;
            default: Console.WriteLine("player: unknown input " + p[0]); break;
        }
        return true;
    }

    // NAME#N names the N-th (from 1) active object at that path, for lists of like-named items.
    private static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return GameObject.Find(name);
        string path = "/" + name.Substring(0, hash).Trim('/');
        return Engine.RootObjects().SelectMany(Walk).Where(g => ("/" + Engine.PathOf(g)).EndsWith(path)).ElementAtOrDefault(n - 1);
    }

    private static Vector2? touchStart;

    /// <summary>Puts the finger down at (or moves it to) a point, or lifts it (null), with the touch pad axes.</summary>
    private static void Touch(Vector2? at)
    {
        if (at == null) Input.ReleaseTouch(); else Input.TouchAt(at.Value);
        touchStart = at == null ? null : touchStart ?? at;
        var d = at == null ? Vector2.zero : at.Value - touchStart.Value;
        Rewired.ReInput.SetAxis("Horizontal Axis", d.x / (Screen.width / 2f));
        Rewired.ReInput.SetAxis("Vertical Axis", d.y / (Screen.height / 2f));
    }


    private static System.Collections.Generic.IEnumerable<GameObject> Walk(GameObject go)
    {
        if (!go.activeInHierarchy) yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (var g in Walk(child.gameObject)) yield return g;
    }
}
