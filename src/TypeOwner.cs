/// <summary>
/// Kind of an IOwner.
/// </summary>
public enum TypeOwner
{
    Character
}
