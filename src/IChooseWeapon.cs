using System;

/// <summary>
/// The choice of the weapon in hand among the weapons a character owns, as the weapon choice UI
/// drives it. Each family (subtype) has one chosen weapon.
/// </summary>
public interface IChooseWeapon
{
    GlobalWeapon CurrentWeapon { get; }

    WeaponsKinds CurrentTypeWeapon { get; }

    WeaponsSubTypes CurrentSubTypeWeapon { get; }

    /// <summary>
    /// Raised when the data (ammo) of any owned weapon changes.
    /// </summary>
    event Action<GlobalWeapon> ChangeWeaponData;

    event Action ChangeCurrentWeapon;

    /// <summary>
    /// Raised when the data of the weapon in hand changes.
    /// </summary>
    event Action ChangeCurrentWeaponData;

    bool CheckChosenWeaponInFamily(WeaponsSubTypes subtype);

    void SetCurrentWeapon(WeaponsKinds kind);

    /// <summary>
    /// Takes in hand the chosen weapon of the family.
    /// </summary>
    void SetCurrentWeapon(WeaponsSubTypes subtype);

    /// <summary>
    /// Fills the array with the chosen weapon of each family and returns how many were written.
    /// </summary>
    int GetChoosedInFamilies(ref GlobalWeapon[] weapons);
}
