/// <summary>
/// Damage effect tagged with a weapon kind and a hit effect; WaitTime defaults to -1 when omitted.
/// </summary>
public class WeaponDamageEffect : DamageEffect
{
    public WeaponHitEffect HitEffect;
    public WeaponsKinds Kind;

    public WeaponDamageEffect(WeaponsKinds kind, WeaponHitEffect hitEffect, float dmg, float time = -1f)
    {
        Kind = kind;
        HitEffect = hitEffect;
        Damage = dmg;
        WaitTime = time;
    }
}
