/// <summary>
/// Plain UI data for one category: flags and its models as TypeData.
/// </summary>
public class DataCategory
{
    public string Name;
    public int ID;

    public TypeData[] Types;

    public bool Available;
    public bool New;
}
