/// <summary>
/// A weapon in a character's hand as its combat drives it. The int properties are 1 for yes and 0
/// for no, so the combat tables can multiply them.
/// </summary>
public interface IRangeWeapon : IInitWeapon<GlobalWeapon>
{
    IViewFireArm View { get; }

    IRangeWeaponInfo Info { get; }

    IAmmo Ammo { get; }

    /// <summary>
    /// True when the shot was accepted.
    /// </summary>
    bool Fire();

    bool Reload();

    int CanReload { get; }

    int IsReload { get; }

    int IsAttack { get; }
}
