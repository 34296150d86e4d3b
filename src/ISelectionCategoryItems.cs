/// <summary>
/// Items grouped in categories, as the shop-and-house window lists them.
/// </summary>
public interface ISelectionCategoryItems
{
    DataCategory[] GetCategories();

    void SetAvailableCategory(int idCategory, int available);
}
