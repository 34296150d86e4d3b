// Stand-in for the Unity engine: Input, Touch, TouchPhase (state the host or a test sets). Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // Nothing is pressed until the host or a test says so. Down/Up flags stay as set until set again:
    // there is no per-frame edge detection here.
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly bool[] s_Held = new bool[7], s_Down = new bool[7], s_Up = new bool[7];
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButton(int button) => InRange(button) && s_Held[button];
        public static bool GetMouseButtonDown(int button) => InRange(button) && s_Down[button];
        public static bool GetMouseButtonUp(int button) => InRange(button) && s_Up[button];

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => s_Touches[index];

        static bool InRange(int b) => b >= 0 && b < s_Held.Length;

        // Stand-in only setters.
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down) { s_Held[button] = down; }
        public static void SetMouseButtonDown(int button, bool down) { s_Down[button] = down; }
        public static void SetMouseButtonUp(int button, bool up) { s_Up[button] = up; }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        // Clears every axis, button, touch and the mouse position.
        public static void ResetInputAxes()
        {
            s_Axes.Clear();
            for (int i = 0; i < s_Held.Length; i++) s_Held[i] = s_Down[i] = s_Up[i] = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
