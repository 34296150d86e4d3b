// Stand-in for the Unity engine: Input, Touch, TouchPhase (state the host or a test sets). Not Unity's code.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Axes are always 0 and no mouse button is ever pressed; touches and the mouse position are
    // whatever the host or a test sets.
    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => 0f;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => s_Touches[index];

        // Stand-in only setter.
        public static void SetTouches(params Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        // Clears every touch and the mouse position.
        public static void ResetInputAxes()
        {
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
