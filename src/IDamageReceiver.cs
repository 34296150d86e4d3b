/// <summary>
/// Something that takes damage: weapons, effects and collisions deal it through SetDamage.
/// </summary>
public interface IDamageReceiver : IDamageMisc
{
    bool CanDamage { get; }
    void SetDamage(float dmg);
    void SetDamage(IncomeDamageInfo info);
    void Kill(IOwner killer, bool ignoreProtection);
}
