using System;

/// <summary>
/// Identity of a catalogue entry, shop or house model: ID is the kind, Type the category it
/// belongs to, Name the shown name.
/// </summary>
[Serializable]
public class IdentifierClass
{
    public int ID;
    public int Type;
    public string Name;

    public IdentifierClass()
    {
    }

    public IdentifierClass(int id, int type, string name)
    {
        ID = id;
        Type = type;
        Name = name;
    }

    /// <summary>
    /// Copies ID, Type and Name from another identifier.
    /// </summary>
    public void Clone(IdentifierClass other)
    {
        ID = other.ID;
        Type = other.Type;
        Name = other.Name;
    }
}
