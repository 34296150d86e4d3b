/// <summary>
/// How AI_Ctrl_TaskManager leaves a state: on to the relevant order, only out to NullState, or
/// out for a switch whose new state the caller sets.
/// </summary>
public enum AI_NPC_ExitOrderTypo
{
    ExitToRelevant = 0,
    OnlyExit = 1,
    SwitchState = 2,
}
