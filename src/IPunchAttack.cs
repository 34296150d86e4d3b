using UnityEngine;

/// <summary>
/// A monster's close attack. Attack starts it and returns false when it can't start; AttackTime
/// is how long one attack lasts, IsAttacked is true while it runs.
/// </summary>
public interface IPunchAttack
{
    bool Attack(Transform target, int attackIndex);
    bool CanAttack(Transform target, int attackIndex);
    int AttacksCount { get; }
    bool IsAttacked { get; }
    float AttackTime { get; }
}
