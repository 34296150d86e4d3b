/// <summary>
/// Tasks of the fighting state, by the numbers sent with NPC_Order (1 fights).
/// </summary>
public enum AI_NPC_FightScenario
{
    Null = 0,
    ScenarioFight = 1,
}
