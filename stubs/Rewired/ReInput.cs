// Stand-in for Rewired (ReInput and Player): named actions that report no input unless the host (the
// player or a test) feeds them with ReInput.SetButton/SetAxis or Player.SetButton/SetAxis. A button change
// or axis change shows from the next frame: GetButtonDown on the one frame after the press, GetButton while
// held, GetButtonUp on the one frame after the release; GetAxisPrev is the axis's value in the previous frame.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        static ReInput()
        {
            Engine.OnReset += () => { foreach (var p in players.all.Values) p.Clear(); InputManager_Base.live.Clear(); };
        }

        /// <summary>Host side: presses (true) or releases (false) an action of player 0.</summary>
        public static void SetButton(string action, bool down) => players.GetPlayer(0).SetButton(action, down);
        /// <summary>Host side: sets an axis action of player 0 (-1..1).</summary>
        public static void SetAxis(string action, float value) => players.GetPlayer(0).SetAxis(action, value);

        public sealed class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();
            public Player GetPlayer(int playerId)
            {
                if (!all.TryGetValue(playerId, out var p)) all[playerId] = p = new Player();
                return p;
            }
        }
    }

    public class Player
    {
        private sealed class Button { public bool held; public int pressFrame = -1, releaseFrame = -1; }
        private readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        // Per axis: the values set, each with the frame it shows from.
        private readonly Dictionary<string, List<KeyValuePair<int, float>>> axes = new Dictionary<string, List<KeyValuePair<int, float>>>();

        public void SetButton(string action, bool down)
        {
            if (!buttons.TryGetValue(action, out var b)) buttons[action] = b = new Button();
            if (b.held == down) return;
            b.held = down;
            if (down) b.pressFrame = Time.frameCount + 1; else b.releaseFrame = Time.frameCount + 1;
        }
        public void SetAxis(string action, float value)
        {
            if (!axes.TryGetValue(action, out var h)) axes[action] = h = new List<KeyValuePair<int, float>>();
            int from = Time.frameCount + 1;
            h.RemoveAll(e => e.Key >= from);
            h.Add(new KeyValuePair<int, float>(from, Mathf.Clamp(value, -1f, 1f)));
            int keep = h.FindLastIndex(e => e.Key <= Time.frameCount - 1);   // the value the previous frame read
            if (keep > 0) h.RemoveRange(0, keep);
        }
        private float AxisAt(string action, int frame)
        {
            float v = 0f;
            if (axes.TryGetValue(action, out var h)) foreach (var e in h) if (e.Key <= frame) v = e.Value;
            return v;
        }

        public bool GetButtonDown(string action) => (buttons.TryGetValue(action, out var b) && Time.frameCount == b.pressFrame) || InputManager_Base.Mapped(action, Input.GetKeyDown);
        public bool GetButtonUp(string action) => (buttons.TryGetValue(action, out var b) && Time.frameCount == b.releaseFrame) || InputManager_Base.Mapped(action, Input.GetKeyUp);
        public bool GetButton(string action) =>
            (buttons.TryGetValue(action, out var b) && b.pressFrame >= 0 && Time.frameCount >= b.pressFrame
            && (b.held || Time.frameCount < b.releaseFrame)) || InputManager_Base.Mapped(action, Input.GetKey);
        public float GetAxis(string action) => AxisAt(action, Time.frameCount);
        public float GetAxisPrev(string action) => AxisAt(action, Time.frameCount - 1);
        public Vector2 GetAxis2D(string xAction, string yAction) => new Vector2(GetAxis(xAction), GetAxis(yAction));

        internal void Clear() { buttons.Clear(); axes.Clear(); }
    }

    /// <summary>The Rewired Input Manager object of a scene, reduced to its keyboard and mouse map: while it
    /// is enabled, each mapped key drives its action for every player.</summary>
    public class InputManager_Base : MonoBehaviour
    {
        [System.Serializable] public class KeyMap { public string action; public KeyCode key; }
        public KeyMap[] keyMap = new KeyMap[0];
        internal static readonly List<InputManager_Base> live = new List<InputManager_Base>();

        void OnEnable() => live.Add(this);
        void OnDisable() => live.Remove(this);

        internal static bool Mapped(string action, System.Func<KeyCode, bool> test)
        {
            foreach (var m in live)
                foreach (var k in m.keyMap)
                    if (k.action == action && test(k.key)) return true;
            return false;
        }
    }
}
