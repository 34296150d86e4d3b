/// <summary>
/// Tasks sent with AI_NPC_States.CurrentState, by their numbers: 0 is the death task the
/// controller forces when the pedestrian dies, 2 turns it round on its lane, 3 finds the lane
/// again.
/// </summary>
public enum AI_NPC_SimpleTasks
{
    TaskDeath = 0,
    NullTask = 1,
    TaskInverseLine = 2,
    TaskLostLine = 3,
    TaskExitCar = 4,
    TaskCarPushMe = 5,
}
