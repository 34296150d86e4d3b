/// <summary>
/// Sub-state of a character on the ground; indexes ThirdPersonCharacter's ground sub-states, so
/// the values run from 0. None is the state before the first update and after leaving the ground.
/// </summary>
public enum CharacterGroundState
{
    None = 0,
    Move = 1,
    Turn = 2,
    Fight = 3,
    Fall = 4,
}
