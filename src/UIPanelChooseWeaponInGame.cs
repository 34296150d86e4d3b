using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// выбор оружия, в игре.
/// (на экране отображаются иконки, в центре - активное оружие, по бокам - следующие по порядку
/// </summary>
public class UIPanelChooseWeaponInGame : MonoBehaviour
{
    public readonly int Left = 0;

    public readonly int Right = 1;

    public readonly int Center = 2;

    //кнопки (панели) выбора оружия .(Панели)
    public UIPointerDownUpElements ButtonsChooseWeapon;

    //лейбл с количеством патронов в игре
    public Text LabelCountAmmoInGame;

    /// <summary>
    /// id selects which of the Left, Right or Center visuals gets the sprite; elem is cast to
    /// WeaponsSubTypes.
    /// </summary>
    public void SetSprite(int id, int elem)
    {
        ButtonsChooseWeapon.SetVisualImageSprite(
            id,
            MonoSingleton<SpriteData>.I.GetWeaponSpriteInfo((WeaponsSubTypes)elem).GameChoosePanelSprite);
    }

    public void Set(int id, int elem, bool isLabel, string str)
    {
        SetSprite(id, elem);

        // The single ammo label is shown or hidden on every call, whichever slot id is being set.
        LabelCountAmmoInGame.enabled = isLabel;

        if (isLabel)
        {
            LabelCountAmmoInGame.text = str;
        }
    }
}
