/// <summary>
/// Temper of an NPC; it sets the aggression and fear ceilings.
/// </summary>
public enum NPC_AI_MBehavior
{
    Aggresive = 0,
    Neutral = 1,
    Cowardly = 2,
}
