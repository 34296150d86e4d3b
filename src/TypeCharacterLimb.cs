/// <summary>
/// Body parts of a character; each has its own damage multiplier (see CharacterLimb).
/// </summary>
public enum TypeCharacterLimb
{
    Head,
    Chest,
    Lap,
    Leg,
    Foot,
    Arm,
    Hand
}
