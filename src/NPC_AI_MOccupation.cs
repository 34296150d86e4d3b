/// <summary>
/// Occupation NPC_AI_Main builds an NPC for; only Townspeople is built.
/// </summary>
public enum NPC_AI_MOccupation
{
    ItsEmpty = 0,
    Bandit = 1,
    Cop = 2,
    Townspeople = 3,
}
