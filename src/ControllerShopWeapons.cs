/*
 * Sets up the weapon shop. Each category takes its ID and name from the static weapon table by its
 * subtype. The controller sets its shop type and picks its messages by StaticData.RUL, then
 * registers itself with ControllerEnterToBuilding as the weapon-shop building.
 */
using System;

[Serializable]
public class ShopWeaponCategory : TemplateCategory<ShopWeapon>
{
    public WeaponsSubTypes Category;

    public override void Init()
    {
        IdentifierClass ic = StaticDataObjects.Weapons.GetData((int)Category);
        ID = ic.ID;
        Name = ic.Name;

        // Models are initialised from last to first, and each entry must be non-null.
        for (int i = Models.Count - 1; i >= 0; i--)
        {
            Models[i].Init();
        }
    }
}

public sealed class ControllerShopWeapons : ControllerShop<ShopWeaponCategory, ShopWeapon>
{
    protected override void Init()
    {
        base.Init();
        Type = ShopType.WEAPONS;
        WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В ОРУЖЕЙНУЮ?" : "DO YOU WANT TO ENTER WEAPON SHOP?";

        statusMessage = new string[] {
            StaticData.RUL ? "Недоступно" : "Unavailable"
            , string.Empty
            , StaticData.RUL ? "Лимит" : "Limit"
            , string.Empty
        };

        MonoSingleton<ControllerEnterToBuilding>.I.RegistryController(ObjectType.WEAPON_SHOP, this);
    }

    public ShopWeapon SelectModelWeaponByType(WeaponsSubTypes subType, WeaponsKinds type)
    {
        // The third selector argument is always 0 for weapon lookups.
        return SelectItem((int)subType, (int)type, 0);
    }

    public void SetActiveCategory(int category, int param)
    {
        // category indexes the categories list directly, so it must be in range.
        categories[category].Available = param;
    }

    void OnDestroy()
    {
        ShopWeapon.SetID(null);
    }
}
