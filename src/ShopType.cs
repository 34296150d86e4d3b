/// <summary>
/// Kind of shop; also the index of the shop's icon in SpriteData.Shops.
/// </summary>
public enum ShopType
{
    WEAPONS,
    CLOTHES,
    CARS,
}
