using UnityEngine;

/// <summary>
/// What the controllers hand ThirdPersonCharacter and what it works out from them. MoveDir is the
/// world direction to move in (its length is the stick's strength), RotDir the direction to face.
/// DeltaMove, DeltaRot, VelocityMove, CurPos, TargetRotate and CurRotate are the results of the
/// current update. The vectors are fields so callers can write single components. The Set* calls
/// are requests that last for the next update only.
/// </summary>
public class InputData
{
    public Vector3 MoveDir;
    public Vector3 RotDir;
    public Vector3 DeltaMove;
    public Vector3 VelocityMove;
    public Vector3 CurPos;
    public Quaternion DeltaRot = Quaternion.identity;
    public Quaternion TargetRotate = Quaternion.identity;
    public Quaternion CurRotate = Quaternion.identity;

    private readonly InnerInputData inner;

    public InputData(InnerInputData inner)
    {
        this.inner = inner;
    }

    public float SqrMoveDir { get { return MoveDir.sqrMagnitude; } }

    public void SetFallState(CharacterFallState state)
    {
        inner.FallState[(int)state] = 1;
    }

    public void SetTypeMove(CharacterMoveType type)
    {
        inner.TypeMove[(int)type] = 1;
    }

    public void SetStateMove(CharacterMoveState state)
    {
        inner.StateMove[(int)state] = 1;
    }

    public void SetGroundState(CharacterGroundState state)
    {
        inner.GroundState[(int)state] = 1;
    }

    public void SetTypeLinearMove(TypeLinearMove type)
    {
        inner.LinearMove = (int)type;
    }

    public void SetAction(int action)
    {
        inner.Action = action;
    }
}
