// Stand-in for the Unity engine, written for this project: keys, mouse, axes and gamepads, fed by
// the player's typed commands.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<string> joysticks = new List<string>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool anyKey { get { return held.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetKeyUp(string name) { return GetKeyUp(keyNamed(name)); }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }

        public static string[] GetJoystickNames() { return joysticks.ToArray(); }

        // Key names as Unity spells them: "escape", "return", "enter", "space", "a".
        internal static KeyCode keyNamed(string name)
        {
            if (name == "enter") return KeyCode.KeypadEnter;
            return Enum.TryParse(name, true, out KeyCode key) ? key : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
