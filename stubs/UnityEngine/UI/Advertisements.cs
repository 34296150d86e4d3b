// Stand-in for the Unity engine: UnityEngine.Advertisements (imported by the game, never has an ad). Not Unity's code.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => false;
    }
}
