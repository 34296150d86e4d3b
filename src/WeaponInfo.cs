/// <summary>
/// Stats of one weapon kind: ID is the WeaponsKinds value, Type the WeaponsSubTypes value.
/// Times are in seconds, dispersion in degrees.
/// </summary>
public class WeaponInfo : IdentifierClass
{
    /// <summary>
    /// Damage of one projectile.
    /// </summary>
    public float Damage;
    public float MinDispersion;
    public float MaxDispersion;
    /// <summary>
    /// Dispersion added by each shot, up to MaxDispersion.
    /// </summary>
    public float DispersionStep;
    public int ProjsPerShot = 1;
    /// <summary>
    /// Projectile kind, read as a ProjectileType.
    /// </summary>
    public int TypeProjectile;
    /// <summary>
    /// Character slot the weapon is held in, a ClothesSlotType value.
    /// </summary>
    public int SlotType = (int)ClothesSlotType.RIGHT_HAND;
    /// <summary>
    /// Projectile speed in units per second.
    /// </summary>
    public float Speed;
    public float PreAttackDelay;
    public float PostAttackDelay;
    public float ReloadTime;
    public int MaxCountAmmoInCage;
    /// <summary>
    /// Most ammo held outside the cage.
    /// </summary>
    public int MaxCountAmmo;
    /// <summary>
    /// The weapon uses no ammo (fists).
    /// </summary>
    public bool NoAmmo;
}
