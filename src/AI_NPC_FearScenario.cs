/// <summary>
/// Tasks of the fear state, by the numbers sent with NPC_Order (1 runs along the lane).
/// </summary>
public enum AI_NPC_FearScenario
{
    Null = 0,
    ScenarioFearAndLineRun = 1,
    ScenarioFearAndNotLineRun = 2,
    ScenarioFearStopAndScream = 3,
    ScenarioRandomFear = 4,
}
