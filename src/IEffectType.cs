/// <summary>
/// An effect's type, which selects the receiver slot that handles it (see TypeDefaultEffect).
/// </summary>
public interface IEffectType
{
    int EffectType { get; }
}
