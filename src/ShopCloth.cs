using UnityEngine;

/// <summary>
/// Чекает одежду, покупает и прочее..
/// </summary>
[System.Serializable]
public class ShopCloth : ClothModel, IShopModel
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
    /// Any currency other than MONEY returns the gems price.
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
    /// Покупка одежды. Валюта передается, потому что иногда можно купить за одну валюту, а иногда за другую.
    /// </summary>
    public bool Buy(CurrencyType Currency)
    {
        // Only buys when GetStatus reports CanBuy, so an unavailable, owned or unaffordable item
        // is refused without spending.
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            InnerBuy(Currency);

            return true;
        }

        return false;
    }

    /// <summary>
    /// A currency that is neither MONEY nor GEMS charges nothing but still grants the clothes.
    /// </summary>
    void InnerBuy(CurrencyType Currency)
    {
        //Покупка одежды
        if (Currency == CurrencyType.MONEY)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= PriceMoney;
        }
        if (Currency == CurrencyType.GEMS)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Gems -= PriceGems;
        }

        MonoSingleton<PlayerController>.I.ControlCloth.AddClothesAndSetInSlot(Kind);
    }

    /// <summary>
    /// Статус модели, относительно валюты
    /// </summary>
    public StatusModelShop GetStatus(CurrencyType Currency)
    {
        // Availability is checked before ownership, so an owned but unavailable item reports
        // Unavailable.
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
        return MonoSingleton<PlayerController>.I.ControlCloth.GetClothStatus(Kind);
    }
}
