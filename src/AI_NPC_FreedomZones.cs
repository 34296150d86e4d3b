/// <summary>
/// Zones around a free pedestrian's target; the freedom handler computes them as 0 and 1.
/// </summary>
public enum AI_NPC_FreedomZones
{
    FreeSpace = 0,
    PersonalSpace = 1,
}
