/// <summary>
/// Causes of fear that AI_Ctrl_FearPoints adds up. As the controller's start value, Null (the
/// default) lets fear grow and Fear_Never shuts it off.
/// </summary>
public enum AI_NPC_FearPoints
{
    Null = 0,
    Fear_TakeDamage = 1,
    Fear_LowHP = 2,
    Fear_MassivePanic = 3,
    Fear_OnTarget = 4,
    Fear_StealVehicle = 5,
    Fear_Something = 6,
    Fear_ShootsRandomPlus = 7,
    Fear_Never = 8,
}
