/*
 * Effect that pushes a force receiver at the inherited Position along Direction, scaled by Force,
 * using Mode.
 */
using UnityEngine;

public sealed class PhysicsForceEffect : MyEffect
{
    public float Force;
    public ForceMode Mode;

    public void SetForce(IPhysicsForceReceiver receiver)
    {
        if (receiver != null && receiver.CanSetForce)
            receiver.SetForceAtPosition(Direction * Force, Position, Mode);
    }
}
