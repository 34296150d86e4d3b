// Stand-in for the promo service's loading-screen image switcher (outside code); not the real promo SDK: it shows no promo image.
using UnityEngine;

public class SwitchPromoImage : MonoBehaviour
{
    /// <summary>
    /// Index of the promo image shown; -1, none is shown.
    /// </summary>
    public int GetIndex()
    {
        return -1;
    }
}
