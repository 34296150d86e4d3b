using UnityEngine;

/// <summary>
/// A projectile handed out by a weapon's projectile factory: Set starts it from pos along dir with
/// the shot's data.
/// </summary>
public interface IProjectile
{
    void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data);
}
