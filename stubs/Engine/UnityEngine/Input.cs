// Stand-in for Unity's UnityEngine.Input (engine not available here): the host or a test feeds keys, buttons,
// axes and the mouse; "down" and "up" hold for the frame after the change.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
        Joystick1Button16 = 366, Joystick1Button17 = 367,
    }

    public struct Touch { public Vector2 position; }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyCode> releaseNextFrame = new List<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; } = new Vector3(960, 540, 0);
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString { get; set; } = "";

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(FromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(FromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(FromName(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set gives 0 in this stub; Unity throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// Always empty in this stub; Unity lists the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];

        /// <summary>
        /// An unknown key name gives KeyCode.None in this stub; Unity throws an ArgumentException.
        /// </summary>
        static KeyCode FromName(string name) => name.Length == 1 && char.IsLetter(name[0]) ? KeyCode.A + (char.ToLower(name[0]) - 'a')
            : name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0')
            : name switch { "space" => KeyCode.Space, "return" or "enter" => KeyCode.Return, "escape" => KeyCode.Escape, "tab" => KeyCode.Tab, "left shift" => KeyCode.LeftShift, "left ctrl" => KeyCode.LeftControl, _ => KeyCode.None };

        // ---- feeding (host and tests) ----
        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        /// <summary>Presses the key for one frame: down now, up on the next frame.</summary>
        public static void TapKey(KeyCode key) { PressKey(key); releaseNextFrame.Add(key); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in releaseNextFrame.ToList()) { releaseNextFrame.Remove(k); ReleaseKey(k); }
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); releaseNextFrame.Clear(); axes.Clear(); mousePosition = new Vector3(960, 540, 0); touches = new Touch[0]; inputString = ""; }
    }
}
