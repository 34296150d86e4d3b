/*
 * Shop entry for a vehicle with separate money and gem prices: it reports a purchase status for a
 * currency and, when buying, deducts the price and hands the vehicle to ControllerShopVehicles to
 * spawn it and seat the player.
 */
using System;
using UnityEngine;

/// <summary>
/// Чекает тачки, покупает и прочее..
/// </summary>
[System.Serializable]
public class ShopVehicle : VehicleModel, IShopModel
{
    public int PriceMoney;

    public int PriceGems;

    public CurrencyType CurrentCurrency;

    /// <summary>
    /// Валюта, устанавливается изначально при инициализации.
    /// </summary>
    public CurrencyType GetCurrency()
    {
        return CurrentCurrency;
    }

    /// <summary>
    /// Any currency other than MONEY returns the gem price.
    /// </summary>
    public int GetPrice(CurrencyType Currency)
    {
        if (Currency == CurrencyType.MONEY)
        {
            return PriceMoney;
        }

        return PriceGems;
    }

    /// <summary>
    /// Покупка тачки. Валюта передается, потому что иногда можно купить за одну валюту, а иногда за другую.
    /// </summary>
    public bool Buy(CurrencyType Currency)
    {
        // The price is deducted first, then the vehicle is spawned in zone 1, and the spawn's
        // result is what Buy returns.
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            InnerBuy(Currency);

            return ControllerShopVehicles.I.Buy(1, this);
        }

        return false;
    }

    void InnerBuy(CurrencyType Currency)
    {
        //Покупка тачки
        if (Currency == CurrencyType.MONEY)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= PriceMoney;
        }
        if (Currency == CurrencyType.GEMS)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Gems -= PriceGems;
        }
    }

    string GetNameForAnalytics(int cat, int type)
    {
        CategoryVehicle category = (CategoryVehicle)cat;

        if (category == CategoryVehicle.CAR)
        {
            return ((CarsKinds)type).ToString();
        }

        if (category == CategoryVehicle.MOTORCYCLE)
        {
            return ((MotoKinds)type).ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Статус модели, относительно валюты
    /// </summary>
    public StatusModelShop GetStatus(CurrencyType Currency)
    {
        // Checks run in order: Available of zero gives Unavailable, then ownership, then whether
        // the balance covers the price; for example 500 money against a price of 500 gives CanBuy.
        // Currencies other than MONEY and GEMS give NoCanBuyForCurrency.
        if (Available == 0)
        {
            return StatusModelShop.Unavailable;
        }

        if (IsBought())
        {
            return StatusModelShop.Bought;
        }

        if (Currency == CurrencyType.MONEY)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Money >= PriceMoney ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        if (Currency == CurrencyType.GEMS)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Gems >= PriceGems ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        return StatusModelShop.NoCanBuyForCurrency;
    }

    /// <summary>
    /// Внутренняя проверка статуса. Статусы "bought" и "noBuy"
    /// </summary>
    public bool IsBought()
    {
        // Vehicles are never reported as owned, so the status never becomes Bought.
        return false;
    }
}
