/// <summary>
/// A unit's health and armour as other objects see it (LifeControl).
/// </summary>
public interface ILifeControl : ILife, ILifeEvents, IDamageReceiver
{
    event System.Action<FloatValue> ChangeHealth;
    FloatValue HealthPoints { get; }
    FloatValue ArmorPoints { get; }
    void SetHealth(float value, float minHealth = -1f, float maxHealth = -1f);
    void SetArmor(float value, float minArmor = -1f, float maxArmor = -1f);
    void SetMaxHealth();
}
