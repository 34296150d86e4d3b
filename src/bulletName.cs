/// <summary>
/// Hit effect indices for BulletHitPoolController.CreateProjectileHitEffect.
/// </summary>
public static class bulletName
{
    public const int BLOOD = (int)ProjectileHitEffect.Blood;
}
