/// <summary>
/// How a moving character is driven: Linear runs forward at its linear speed, Free2D follows the
/// stick relative to the body. The values are flags (MoveState tests them with &amp;) and also
/// indexes 0 to count - 1 of the move animation table and of the move type requests, so None
/// holds 0 and the two flags are 1 and 2.
/// </summary>
public enum CharacterMoveType
{
    None = 0,
    Linear = 1,
    Free2D = 2,
}
