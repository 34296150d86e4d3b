/// <summary>
/// Holds the model shown in an items window.
/// </summary>
public class UIDataItemsWindow
{
    public Model Item;
}

public class UIDataCategoriesWindow
{
    public DataCategory[] Categories;
}
