// Stand-in for the promo service PromoSDK (outside code); not the real promo SDK: there is no browser to open.
using System;

public static class PromoSDK
{
    public static event Action<bool> BrowserActive;

    public static bool IsOneShot
    {
        get { return false; }
    }

    public static bool IsCanOpen
    {
        get { return false; }
    }

    /// <summary>
    /// No browser: nothing opens and BrowserActive is not raised.
    /// </summary>
    public static void OpenBrowser(string place)
    {
    }
}
