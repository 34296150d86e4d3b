using UnityEngine;

/// <summary>
/// A projectile that is never shown and hits nothing.
/// </summary>
public sealed class EmptyProjectile : IProjectile
{
    public void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
    {
    }
}
