// Stand-in for the Unity engine: Screen (a fixed size). Not Unity's code.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static float dpi { get; } = 160f;
    }
}
