/// <summary>
/// One weapon-selection entry. Set fills Kind, the colored ammo text, and the flags; StatusActive
/// is false only for Available -1. SubType is not set here and must be assigned first for
/// IsCurrent.
/// </summary>
public struct ChooseWeaponData
{
    public WeaponsSubTypes SubType;
    public WeaponsKinds Kind;
    public bool StatusActive;
    public bool StatusAvailable;
    public string Description;
    public bool IsLabel;
    public bool IsCurrent;

    public void Set(GlobalWeapon weapon, int currentWeapon)
    {
        Kind = (WeaponsKinds)weapon.TYPE;

        StatusActive = true;
        Description = WeaponGameUtility.GetViewAmmoWithColor( weapon.Ammo );

        IsLabel = !weapon.Info.NoAmmo;
        IsCurrent = currentWeapon == (int) SubType;
        StatusAvailable = weapon.Available == 1;
        StatusActive = !(weapon.Available == -1);
    }
}
