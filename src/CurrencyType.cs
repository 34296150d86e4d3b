/// <summary>
/// Price currencies; used as an index (MONEY 0). The ALTER prices buy a weapon's ammo.
/// </summary>
public enum CurrencyType
{
    MONEY = 0,
    GEMS = 1,
    ALTERMONEY = 2,
    ALTERGEMS = 3,
}
