/// <summary>
/// Hit effect shown where a projectile strikes; the value is the effect's index in
/// BulletHitPoolController.
/// </summary>
public enum ProjectileHitEffect
{
    Blood = 7
}
