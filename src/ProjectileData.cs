/// <summary>
/// What a shot gives its projectiles: damage of each, speed in units per second, the push a hit
/// gives (taken equal to the damage) and the owner credited with the hit.
/// </summary>
public struct ProjectileData
{
    public float Damage;
    public float Speed;
    public float Impulse;
    public IOwner Owner;
    /// <summary>
    /// The shot is the player's.
    /// </summary>
    public bool IsPlayer;

    public void Init(WeaponInfo info, bool isPlayer)
    {
        Damage = info.Damage;
        Speed = info.Speed;
        Impulse = info.Damage;
        IsPlayer = isPlayer;
    }
}
