/// <summary>
/// Kits the player keeps in PackagesControl.
/// </summary>
public enum TypePackage
{
    None = 0,
    AidKit = 1,
    ArmorKit = 2,
}

public enum TypePackageEvent
{
    None = 0,
    Use = 1,
}
