// Stand-in for the Unity engine: Screen (a size the host or a test sets). Not Unity's code.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; private set; } = 160f;

        // Stand-in only.
        public static void SetSize(int w, int h) { width = w; height = h; }
        // Stand-in only.
        public static void SetDpi(float value) { dpi = value; }
    }
}
