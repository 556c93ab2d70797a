// Stand-in for the engine's UnityEngine.Input and KeyCode: keys and the mouse (left button) are fed by the
// host (Input.PressKey, PressMouse, ReleaseMouse); there is no touch or joystick.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<KeyCode> s_Queued = new List<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static Vector3 s_MousePosition;
        static bool s_MousePressed, s_MouseReleased, s_MouseDown, s_MouseUp;

        /// <summary>Host call: the key is down during the next frame (GetKeyDown and GetKey true then).</summary>
        public static void PressKey(KeyCode key) { lock (s_Queued) s_Queued.Add(key); }

        /// <summary>Host call: the left button goes down at the screen position (pixels) during the next frame.</summary>
        public static void PressMouse(Vector3 position) { s_MousePosition = position; s_MousePressed = true; }
        /// <summary>Host call: the left button comes up during the next frame.</summary>
        public static void ReleaseMouse() { s_MouseReleased = true; }

        internal static void BeginFrame()
        {
            lock (s_Queued) { foreach (KeyCode k in s_Queued) s_Down.Add(k); s_Queued.Clear(); }
            s_MouseDown = s_MousePressed; s_MouseUp = s_MouseReleased && !s_MousePressed;
            s_MousePressed = false;
            if (s_MouseUp) s_MouseReleased = false;
        }
        internal static void EndFrame() { s_Down.Clear(); s_MouseDown = s_MouseUp = false; }

        public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static float GetAxisRaw(string axisName) { return 0f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
    }
}
