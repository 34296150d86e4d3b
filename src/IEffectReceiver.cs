using UnityEngine;

/// <summary>
/// Takes the effects a hit carries (damage and others); target is the part that was struck.
/// </summary>
public interface IEffectReceiver
{
    bool CanTakeEffects { get; }
    void SetEffect(MyEffect effect, GameObject target);
    void SetEffects(MyEffect[] effects, GameObject target);
}
