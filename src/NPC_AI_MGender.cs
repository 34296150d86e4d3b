/// <summary>
/// Gender of a voice; the value is the first index of NPC_HumanSoundsData.sound.
/// </summary>
public enum NPC_AI_MGender
{
    Male = 0,
    Female = 1,
}
