/// <summary>
/// Hit effect a weapon's damage effect carries.
/// </summary>
public enum WeaponHitEffect
{
}
