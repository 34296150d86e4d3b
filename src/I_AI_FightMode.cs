/// <summary>
/// A way an NPC fights (shooting or melee), run by NPC_AI_FightController.
/// </summary>
public interface I_AI_FightMode
{
    void StartFight(NPC_AI_FightController set);
    void ExitFight();
}
