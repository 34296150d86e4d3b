/// <summary>
/// Status of a house item. The values index the house elements' four-entry status message arrays:
/// 0 "Unavailable", 2 "Used", 3 "Use"; entry 1 is no status of an item.
/// </summary>
public enum StatusModelHouse
{
    Unavailable = 0,
    Used = 2,
    CanUse = 3,
}
