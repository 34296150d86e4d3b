/// <summary>
/// Life form NPC_AI_Main builds an NPC for; only Human is built.
/// </summary>
public enum NPC_AI_MLifeForm
{
    Human = 0,
    Other = 1,
}
