/// <summary>
/// The ammo state of a weapon as its combat reads it.
/// </summary>
public interface IAmmo
{
    bool IsEmptyCage { get; }

    /// <summary>
    /// No ammo left at all, in the cage or in stock.
    /// </summary>
    bool IsFullEmpty { get; }
}
