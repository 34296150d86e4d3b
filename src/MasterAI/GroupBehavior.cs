namespace MasterAI
{
    /// <summary>
    /// What a mission group is busy with; in Combat a bot mission holds its waypoint tasks.
    /// </summary>
    public enum GroupBehavior
    {
        Calm = 0,
        Combat = 1,
    }
}
