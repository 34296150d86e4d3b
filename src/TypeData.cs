/// <summary>
/// Kind (ID) and skin or slot (ADD_ID) of one model listed in a DataCategory.
/// </summary>
public struct TypeData
{
    public int ID;
    public int ADD_ID;
}
