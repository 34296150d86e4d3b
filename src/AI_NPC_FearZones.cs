/// <summary>
/// Zones around a scared pedestrian's danger; the fear handler computes them as 0 and 1.
/// </summary>
public enum AI_NPC_FearZones
{
    DangerZone = 0,
    SafeZone = 1,
}
