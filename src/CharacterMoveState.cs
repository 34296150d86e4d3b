/// <summary>
/// Body posture while moving; indexes the move animation table, so the values run from 0. Stand is
/// the default.
/// </summary>
public enum CharacterMoveState
{
    Stand = 0,
    Crouch = 1,
}
