/// <summary>
/// States of a pedestrian's brain. The order is the priority: a lower value is the stronger
/// state, and AI_Ctrl_TaskManager refuses an unforced order into a weaker one than the current
/// state (fear outranks a fight, a fight outranks free walking, NullState is the weakest).
/// CurrentState is not entered: it keeps the state and sends the task to the simple tasks.
/// </summary>
public enum AI_NPC_States
{
    CurrentState = 0,
    FearState = 1,
    FightingState = 2,
    FreedomState = 3,
    NullState = 4,
}
