/// <summary>
/// What McLifeMover is doing: standing, walking to a point, chasing its target, attacking it.
/// </summary>
public enum McLifeMove
{
    Idle = 0,
    Move = 1,
    Follow = 2,
    Attack = 3,
}
