/// <summary>
/// Status of a shop item for a currency. The values index the shops' four-entry status message
/// arrays: 0 "Unavailable", 1 and 3 no text (the price is shown), 2 "Bought" ("Limit" for weapons).
/// </summary>
public enum StatusModelShop
{
    Unavailable,
    NoCanBuyForCurrency,
    Bought,
    CanBuy,
}
