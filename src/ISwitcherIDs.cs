/// <summary>
/// Maps an id of one kind to an id of another, such as an object type to its subtype.
/// </summary>
public interface ISwitcherIDs
{
    bool OneIdToOtherId(int id, out int otherID);
}
