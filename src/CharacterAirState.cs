/// <summary>
/// Sub-state of a character in the air; a character on the ground is None.
/// </summary>
public enum CharacterAirState
{
    None = 0,
}
