/// <summary>
/// Effect types with a fixed receiver slot; an effect's Type is the slot index.
/// </summary>
public enum TypeDefaultEffect
{
    Damage,
    PhysicsForce
}
