using UnityEngine;

/// <summary>
/// A body that can be pushed by a force applied at a point.
/// </summary>
public interface IPhysicsForceReceiver
{
    bool CanSetForce { get; }
    void SetForceAtPosition(Vector3 force, Vector3 position, ForceMode mode);
}
