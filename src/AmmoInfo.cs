/// <summary>
/// Ammo of one weapon: CountAmmo in reserve, CurCountAmmoInCage loaded.
/// </summary>
public class AmmoInfo
{
    public int CountAmmo;
    public int CurCountAmmoInCage;
    public int MaxCountAmmoInCage;
    public int MaxCountAmmo;
    public bool UnlimitAmmo;

    /// <summary>
    /// Reserve and loaded ammo together.
    /// </summary>
    public int FullAmmo
    {
        get { return CountAmmo + CurCountAmmoInCage; }
    }

    public bool IsEmptyCage
    {
        get { return CurCountAmmoInCage <= 0; }
    }

    /// <summary>
    /// No ammo left at all, loaded or in reserve; never with unlimited ammo.
    /// </summary>
    public bool IsFullEmpty
    {
        get { return !UnlimitAmmo && FullAmmo <= 0; }
    }

    /// <summary>
    /// The reserve can take no more ammo.
    /// </summary>
    public bool IsFullAmmo
    {
        get { return UnlimitAmmo || CountAmmo >= MaxCountAmmo; }
    }
}
