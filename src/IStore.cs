/// <summary>
/// A shop as the shop window sees it: its items and the text shown for an item's status.
/// </summary>
public interface IStore
{
    IShopModel GetShopModel(int category, int id, int add_ID);

    string StatusMessage(StatusModelShop status);
}
