/*
 * Defines the clothes shop: categories keyed by a clothes subtype that take their ID and name from
 * static clothes data and initialize their models, and a controller that sets its shop type and
 * texts and registers itself for the clothes shop building.
 */
using System;
using UnityEngine;

/// <summary>
/// Категория товаров, вместо модели.
/// </summary>
[Serializable]
public class ShopClothCategory : TemplateCategory<ShopCloth>
{
    public ClothesSubTypes Category;

    public override void Init()
    {
        var data = StaticDataObjects.Clothes.GetData((int)Category);
        ID = data.ID;
        Name = data.Name;

        for (int i = Models.Count - 1; i >= 0; i--)
        {
            Models[i].Init();
        }
    }
}

public sealed class ControllerShopClothes : ControllerShop<ShopClothCategory, ShopCloth>
{
    protected override void Init()
    {
        base.Init();

        Type = ShopType.CLOTHES;

        WelcomeMessage = StaticData.RUL ?
            "ВЫ ХОТИТЕ ЗАЙТИ В МАГАЗИН ОДЕЖДЫ?" : "DO YOU WANT TO ENTER CLOTHES SHOP?";


        // Only the first and third status entries carry text; the others are empty.
        statusMessage = new string[] { 
                        StaticData.RUL ? "Недоступно" : "Unavailable", 
                        string.Empty,
                        StaticData.RUL ? "Куплено" : "Bought", 
                        string.Empty };

        ControllerEnterToBuilding.I.RegistryController(ObjectType.CLOTHES_SHOP, this);
    }

    public ShopCloth SelectModelWeaponByType(ClothesSubTypes subType, ClothKinds type)
    {
        return SelectItem((int)subType, (int)type, 0);
    }
}
