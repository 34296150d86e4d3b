/// <summary>
/// Protection flags of a damageable unit: Immortal takes damage but cannot die, Invulnerable takes
/// none.
/// </summary>
public interface IDamageMisc
{
    bool Immortal { get; set; }
    bool Invulnerable { get; set; }
}
