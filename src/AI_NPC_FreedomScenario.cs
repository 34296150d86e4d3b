/// <summary>
/// Tasks of the freedom state, by the numbers sent with NPC_Order (1 walks the city, 4 reacts to
/// a push, 7 stands idle).
/// </summary>
public enum AI_NPC_FreedomScenario
{
    Null = 0,
    ScenarioWalkOnCity = 1,
    ScenarioLookAtTF = 2,
    ScenarioStopAndAfterSay = 3,
    ScenarioPushWithTarget = 4,
    ScenarioSaySomething = 5,
    ScenarioDefaulTask = 6,
    ScenarioIdle = 7,
}
