/// <summary>
/// Moments of a mission task at which PriorityADForTaskStates may show an ad.
/// </summary>
public enum TaskDefStates
{
    Start = 0,
    Complete = 1,
    Fail = 2,
}
