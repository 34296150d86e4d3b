/*
 * Defines the vehicle shop: categories whose data is cloned from the car or motorcycle tables and
 * that initialize their models, and a controller that spawns a bought vehicle in a store zone,
 * seats the player in it and closes the shop UI.
 */
using System;
using UnityEngine;

/// <summary>
/// Категория тачек, вместо модели.
/// </summary>
[Serializable]
public class ShopVehicleCategory : TemplateCategory<ShopVehicle>
{
    public int Category;

    public override void Init()
    {
        CategoryVehicle category = (CategoryVehicle)Category;

        // Category picks the table and is also the index passed into it; any other category clones
        // nothing but still initializes its models.
        switch (category)
        {
            case CategoryVehicle.CAR:
                Clone(StaticDataObjects.Cars.GetData(Category));
                break;
            case CategoryVehicle.MOTORCYCLE:
                Clone(StaticDataObjects.Moto.GetData(Category));
                break;
        }

        for (int i = Models.Count - 1; i >= 0; i--)
        {
            Models[i].Init();
        }
    }
}

public sealed class ControllerShopVehicles : ControllerShop<ShopVehicleCategory, ShopVehicle>
{
    public InteractiveVehicleStore InteractiveCarsStore;

    public static ControllerShopVehicles I;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Returns false when the store creates no object or the object has no VehicleInfo; then the
    /// player is not seated and the UI stays open.
    /// </summary>
    public bool Buy(int IDZone, IdentifierClass id)
    {
        GameObject veh = InteractiveCarsStore.CreateVehicleInZone(IDZone, id);

        if (veh == null)
        {
            return false;
        }

        VehicleInfo info = veh.GetComponent<VehicleInfo>();

        if(info == null)
        {
            return false;
        }

        //Посадка игрока в новую машину
        MonoSingleton<PlayerController>.I.VehicleControl.ForceSeatInVehicle(info);

        //Выглядываем из магазина, на новую машину
        UI.Active(false);

        return true;
    }

    protected override void Init()
    {
        base.Init();

        Type = ShopType.CARS;

        WelcomeMessage = StaticData.RUL ?
            "ВЫ ХОТИТЕ ЗАЙТИ В АВТОМАГАЗИН?" : "DO YOU WANT TO ENTER CARS SHOP?";


        statusMessage = new string[] { 
                        StaticData.RUL ? "Недоступно" : "Unavailable", 
                        string.Empty,
                        StaticData.RUL ? "Куплено" : "Bought", 
                        string.Empty };

        ControllerEnterToBuilding.I.RegistryController(ObjectType.CARS_SHOP, this);
    }
}
