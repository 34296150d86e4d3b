using System;
using UnityEngine;

/// <summary>
/// Requests to ThirdPersonCharacter's states for the next update. Each array is indexed by its
/// enum, and a value above 0 marks that member requested; the states take the lowest requested
/// index. Clear drops every request after the update.
/// </summary>
public class InnerInputData
{
    public readonly int[] StateMove = new int[CharCountEnums.CountCharacterMoveStates];
    public readonly int[] TypeMove = new int[CharCountEnums.CountCharacterMoveTypes];
    public readonly int[] FallState = new int[CharCountEnums.CountCharacterFallStates];
    public readonly int[] GroundState = new int[CharCountEnums.CountCharacterGroundStates];

    /// <summary>
    /// A TypeLinearMove value; Idle (0) when nothing asks for a speed.
    /// </summary>
    public int LinearMove;
    public int Action;

    /// <summary>
    /// MoveDir in the body's local space, computed before the states update.
    /// </summary>
    public Vector3 RelativeMoveDir;

    public void Clear()
    {
        Array.Clear(StateMove, 0, StateMove.Length);
        Array.Clear(TypeMove, 0, TypeMove.Length);
        Array.Clear(FallState, 0, FallState.Length);
        Array.Clear(GroundState, 0, GroundState.Length);
        LinearMove = 0;
        Action = 0;
    }
}
