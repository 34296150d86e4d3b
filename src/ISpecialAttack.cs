using UnityEngine;

/// <summary>
/// A monster's special attack (the Ent's spikes in rage), with the same contract as IPunchAttack.
/// </summary>
public interface ISpecialAttack
{
    bool Attack(Transform target, int attackIndex);
    bool CanAttack(Transform target, int attackIndex);
    int AttacksCount { get; }
    bool IsAttacked { get; }
    float AttackTime { get; }
}
