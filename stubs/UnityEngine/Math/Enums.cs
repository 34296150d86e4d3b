// Stand-in for the Unity engine: SystemLanguage, NetworkReachability, Space. Not Unity's code.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    /// <summary>
    /// Unity's enum also has ReachableViaCarrierDataNetwork and ReachableViaLocalAreaNetwork; here
    /// NotReachable is the only value.
    /// </summary>
    public enum NetworkReachability { NotReachable }

    public enum Space { World, Self }
}
