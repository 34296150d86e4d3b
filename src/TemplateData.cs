/// <summary>
/// One catalogue category: its items and the stat ceilings (MaxStats) their stats are scaled
/// against. ID is the category; each item gets it as its Type.
/// </summary>
public abstract class TemplateData<T> : IdentifierClass where T : IdentifierClass
{
    public readonly T MaxStats;
    public readonly T[] Items;

    protected TemplateData(int id, T maxStats, T[] items)
    {
        ID = id;
        MaxStats = maxStats;
        Items = items;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Type = id;
        }
    }

    /// <summary>
    /// Stat rows of one item, scaled to 0..1 against MaxStats; none by default.
    /// </summary>
    public virtual Stats[] ViewStats(T info)
    {
        return new Stats[0];
    }
}
