/// <summary>
/// What the pedestrian's head IK does; the look loop runs until it is Nothing again.
/// </summary>
public enum AI_NPC_IK_Settings
{
    Nothing = 0,
    LookAtTF = 1,
}
