/// <summary>
/// What the shop-and-house window is showing.
/// </summary>
public enum MyObjectType
{
    SHOP,
    HOUSE,
}
