/// <summary>
/// Voice of a gender; the value is the second index of NPC_HumanSoundsData.sound.
/// </summary>
public enum NPC_AI_MVoiceSelector
{
    Voice1 = 0,
    Voice2 = 1,
    Voice3 = 2,
}
