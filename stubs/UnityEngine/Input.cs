// Stand-in for the Unity engine's Input: keys, mouse buttons, axes and joysticks read from a state
// that the host sets (the Set* members are host-only, not Unity API). Down and Up are derived per
// frame: Engine.Step calls Input.NextFrame first. Also IMGUI's Event, as state only.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>(), s_heldThisFrame = new HashSet<string>(), s_heldLastFrame = new HashSet<string>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static string[] s_joystickNames = new string[0];

        public static Vector3 mousePosition { get; set; }

        public static float GetAxisRaw(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetKey(string name) { return s_held.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(NameOf(key)); }
        public static bool GetKeyDown(KeyCode key) { string n = NameOf(key); return s_held.Contains(n) && !s_heldLastFrame.Contains(n); }
        public static bool GetKeyUp(KeyCode key) { string n = NameOf(key); return !s_held.Contains(n) && s_heldLastFrame.Contains(n); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static string[] GetJoystickNames() { return (string[])s_joystickNames.Clone(); }

        /// <summary>Host-only: holds or releases a key by Unity's name for it ("space", "left shift", "joystick 1 button 0").</summary>
        public static void SetKey(string name, bool held) { if (held) s_held.Add(name); else s_held.Remove(name); }
        /// <summary>Host-only: holds or releases a key, mouse or joystick button.</summary>
        public static void SetKey(KeyCode key, bool held) { SetKey(NameOf(key), held); }
        /// <summary>Host-only: holds or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool held) { SetKey(KeyCode.Mouse0 + button, held); }
        /// <summary>Host-only: sets the raw value of a named axis ("Mouse ScrollWheel", a stick's axis).</summary>
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
        /// <summary>Host-only: the connected joysticks' names.</summary>
        public static void SetJoystickNames(params string[] names) { s_joystickNames = names ?? new string[0]; }

        /// <summary>Host-only: releases everything (Engine.Reset).</summary>
        public static void Reset()
        {
            s_held.Clear(); s_heldThisFrame.Clear(); s_heldLastFrame.Clear(); s_axes.Clear();
            s_joystickNames = new string[0];
            mousePosition = Vector3.zero;
        }

        /// <summary>Rolls the per-frame state at the start of a frame: what was held during the
        /// frame before is what Down and Up compare with.</summary>
        internal static void NextFrame()
        {
            s_heldLastFrame.Clear();
            s_heldLastFrame.UnionWith(s_heldThisFrame);
            s_heldThisFrame.Clear();
            s_heldThisFrame.UnionWith(s_held);
        }

        /// <summary>Unity's name for a key: "a", "1", "[1]", "left shift", "joystick 1 button 0", "mouse 0".</summary>
        static string NameOf(KeyCode key)
        {
            string s = key.ToString();
            if (s.StartsWith("Alpha")) return s.Substring(5);
            if (s.StartsWith("Keypad") && s.Length == 7) return "[" + s.Substring(6) + "]";
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bool wordStart = i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(s[i - 1])) || (!char.IsDigit(c) && char.IsDigit(s[i - 1])));
                if (wordStart) sb.Append(' ');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }
    }

    /// <summary>IMGUI's current event. The frame loop runs no OnGUI, so no flag is ever set.</summary>
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        public bool isKey { get; }
        public bool isMouse { get; }
    }
}
