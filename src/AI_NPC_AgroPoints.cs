/// <summary>
/// Causes of aggression that AI_Ctrl_AgroPoints adds up.
/// </summary>
public enum AI_NPC_AgroPoints
{
    Null = 0,
    Agro_PushHim = 1,
    Agro_Something = 2,
    Agro_StealVenchile = 3,
    Agro_TakeDMG = 4,
    Agro_HearsShoot = 5,
    Agro_FirstDMG = 6,
}
