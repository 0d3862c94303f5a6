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

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static int keyFrame = -1;
        private static Touch? touch;
        private static int touchFrame = -1;

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown { get { Expire(); return down.Count > 0; } }

        // ---- what the host does ----
        /// <summary>Presses a key this frame (down now, up on the frame after next is stepped).</summary>
        public static void PressKey(KeyCode key) { Seen(); down.Add(key); held.Add(key); keyFrame = Time.frameCount + 1; }
        public static void ReleaseKey(KeyCode key) { Seen(); held.Remove(key); up.Add(key); keyFrame = Time.frameCount + 1; }
        /// <summary>Down/up events of a frame already run are over when the host acts again.</summary>
        private static void Seen() { Expire(); if (Time.frameCount >= keyFrame) { down.Clear(); up.Clear(); } }
        /// <summary>Moves the pointer (touch 0 and the mouse) to a screen point and holds it down.</summary>
        public static void TouchAt(Vector2 pos)
        {
            var phase = touch.HasValue && touch.Value.phase != TouchPhase.Ended ? TouchPhase.Moved : TouchPhase.Began;
            var prev = touch?.position ?? pos;
            touch = new Touch { fingerId = 0, position = pos, deltaPosition = pos - prev, phase = phase, tapCount = 1 };
            mousePosition = pos;
            if (phase == TouchPhase.Began) PressKey(KeyCode.Mouse0); else held.Add(KeyCode.Mouse0);
            touchFrame = Time.frameCount + 1;
        }
        public static void ReleaseTouch()
        {
            if (!touch.HasValue) return;
            var t = touch.Value; t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; touch = t;
            ReleaseKey(KeyCode.Mouse0);
            touchFrame = Time.frameCount + 1;
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); touch = null; mousePosition = Vector3.zero; }

        private static void Expire()
        {
            // Down/up events last for the one frame that follows the host's action.
            if (Time.frameCount > keyFrame) { down.Clear(); up.Clear(); }
            if (touch.HasValue && Time.frameCount > touchFrame)
            {
                var t = touch.Value;
                if (t.phase == TouchPhase.Ended) touch = null;
                else if (t.phase != TouchPhase.Stationary) { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touch = t; }
            }
        }

        // ---- what the game reads ----
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) { Expire(); return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Expire(); return up.Contains(key); }
        public static bool GetMouseButton(int button) => button == 0 && held.Contains(KeyCode.Mouse0);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);
        public static bool GetMouseButtonUp(int button) => button == 0 && GetKeyUp(KeyCode.Mouse0);
        public static int touchCount { get { Expire(); return touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index) { Expire(); return touch ?? default; }
        public static Touch[] touches { get { Expire(); return touch.HasValue ? new[] { touch.Value } : new Touch[0]; } }
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButton(string buttonName) => false;
    }
}
