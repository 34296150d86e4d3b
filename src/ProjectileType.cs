/// <summary>
/// Kinds of projectile (a weapon's Info.TypeProjectile); the value is the index of the prefab in
/// ManagerProjectile.
/// </summary>
public enum ProjectileType
{
    Bullet = 0,
    Grenade = 1
}
