/// <summary>
/// Hit effects of projectiles that strike something that shows no effect of its own; the value is
/// the effect's index in BulletHitPoolController.
/// </summary>
public static class CauldProjectile
{
    public const int MachineGun = 0;
}
