/// <summary>
/// Kinds of human sounds; the value is the third index of NPC_HumanSoundsData.sound and the name
/// is part of the clip's path.
/// </summary>
public enum NPC_HumanSoundList
{
    death = 0,
    fear = 1,
    hurt = 2,
    target = 3,
    push = 4,
    sayhello = 5,
    sayagro = 6,
    sayquestion = 7,
}
