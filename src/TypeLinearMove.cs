/// <summary>
/// Pace of a character; the value indexes CommonCharacterInfo.Speed (0, 0.5, 1).
/// </summary>
public enum TypeLinearMove
{
    Idle = 0,
    Walk = 1,
    Run = 2,
}
