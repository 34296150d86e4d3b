using UnityEngine;

/// <summary>
/// A monster brain a scene can steer: the target it chases and a point to walk to.
/// </summary>
public interface IMonster
{
    void SetDestination(Vector3 destinationPoint);
    void SetTarget(Transform newTarget);
}
