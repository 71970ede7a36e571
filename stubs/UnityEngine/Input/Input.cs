// Stands in for UnityEngine.Input: state the host sets between frames (SetKey, SetMouseButton, ...), cleared by EndFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds input in static fields that the host sets between frames and EndFrame clears, so down
    /// and up flags, mouse and scroll deltas and typed text last one frame; touches always stay
    /// empty, unlike Unity's.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
        static Vector3 mouseDelta;
        static float scroll;
        static readonly Touch[] noTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, scroll); } }
        public static string inputString { get; private set; } = "";
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return noTouches; } }

        public static Touch GetTouch(int index) { return noTouches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        /// <summary>
        /// Buttons other than 0, 1 and 2 throw IndexOutOfRangeException here, whereas Unity reads
        /// more buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return buttonHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonUp[button]; }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return scroll * 0.1f;
                // Horizontal and Vertical jump straight to -1, 0 or 1 from held arrow or WASD
                // keys, and give 0 when both sides are held; Unity's default axes ease toward that
                // value over several frames.
                case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Pair(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

        // Unity's key names for the string overloads: "a", "1", "left ctrl", "up", "[1]", "f1" ...
        static KeyCode KeyFromName(string name)
        {
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            if (name.Length == 3 && name[0] == '[' && name[1] >= '0' && name[1] <= '9') return KeyCode.Keypad0 + (name[1] - '0');
            int f;
            if (name.Length > 1 && name[0] == 'f' && int.TryParse(name.Substring(1), out f) && f >= 1 && f <= 12) return KeyCode.F1 + (f - 1);
            switch (name)
            {
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "delete": return KeyCode.Delete;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                default: throw new ArgumentException("Input Key named: " + name + " is unknown");
            }
        }

        // Host side: a key goes down or up before the next frame.
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) down.Add(key);
            else if (!isDown && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int button, bool isDown)
        {
            if (isDown && !buttonHeld[button]) buttonDown[button] = true;
            else if (!isDown && buttonHeld[button]) buttonUp[button] = true;
            buttonHeld[button] = isDown;
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouseDelta += position - mousePosition;
            mousePosition = position;
        }

        public static void SetScroll(float delta) { scroll += delta; }

        public static void SetInputString(string text) { inputString += text; }

        // Called by Engine.Tick after each frame: clears the one-frame flags and deltas.
        public static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++) { buttonDown[i] = false; buttonUp[i] = false; }
            mouseDelta = Vector3.zero;
            scroll = 0f;
            inputString = "";
        }
    }
}
