/// <summary>
/// How a rider leaves a motorcycle: Standart plays the dismount, Fall drops the rider, Force puts
/// the rider at the exit point at once, StayStill leaves the rider where it stands. Default leaves a
/// motorcycle rider as it is (riders going back to the pool).
/// </summary>
public enum MotoVisualRemove
{
    Default,
    Standart,
    Fall,
    Force,
    StayStill,
}
