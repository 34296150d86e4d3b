/// <summary>
/// An item of a shop as the shop window sees it: its model, the currency it is sold for, its price
/// and status in a currency, and the purchase.
/// </summary>
public interface IShopModel
{
    Model GetModel { get; }

    CurrencyType GetCurrency();

    int GetPrice(CurrencyType Currency);

    /// <summary>
    /// Buys for the currency when the status allows it; true when bought.
    /// </summary>
    bool Buy(CurrencyType Currency);

    StatusModelShop GetStatus(CurrencyType Currency);

    bool IsBought();
}
