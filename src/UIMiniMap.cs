using UnityEngine;

/// <summary>
/// The minimap's parts in the HUD: the root that holds the object icons and the player's icon.
/// </summary>
public class UIMiniMap : MonoBehaviour
{
    public RectTransform RootIcons;
    public RectTransform PlayerIconTF;
}
