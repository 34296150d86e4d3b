using UnityEngine;

/// <summary>
/// A monster's ranged attack. Attack runs it whole; PrepareAttack and ActionAttack run its two
/// halves (taking the missile up, throwing it) for a brain that times them itself.
/// </summary>
public interface IShootAttack
{
    bool Attack(Transform target, int attackIndex);
    void PrepareAttack(int attackIndex);
    void ActionAttack(Transform target, int attackIndex);
    bool CanAttack(Transform target, int attackIndex);
    int AttacksCount { get; }
    bool IsAttacked { get; }
    float AttackTime { get; }
}
