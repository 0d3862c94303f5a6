// Stand-in for UnityEngine.Input (Unity engine core): keys and the mouse/touch that the host (the
// player or a test) sets for a frame; nothing is pressed unless the host presses it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> upAt = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; set; }
        public static bool anyKeyDown => downAt.ContainsValue(Time.frameCount);

        // ---- what the host does; each event shows on the next frame that is stepped ----
        public static void PressKey(KeyCode key) { downAt[key] = Time.frameCount + 1; held.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); upAt[key] = Time.frameCount + 1; }
        /// <summary>Moves the pointer (the mouse) to a screen point and holds it down.</summary>
        public static void TouchAt(Vector2 pos)
        {
            mousePosition = pos;
            if (!held.Contains(KeyCode.Mouse0)) PressKey(KeyCode.Mouse0);
        }
        public static void ReleaseTouch() { if (held.Contains(KeyCode.Mouse0)) ReleaseKey(KeyCode.Mouse0); }
        internal static void Reset() { held.Clear(); downAt.Clear(); upAt.Clear(); mousePosition = Vector3.zero; }

        // ---- what the game reads ----
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => upAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetMouseButton(int button) => button == 0 && held.Contains(KeyCode.Mouse0);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);
        public static bool GetMouseButtonUp(int button) => button == 0 && GetKeyUp(KeyCode.Mouse0);
    }
}
