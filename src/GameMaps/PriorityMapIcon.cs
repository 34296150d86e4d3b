namespace GameMaps
{
    /// <summary>
    /// Map icon priorities; icons below the priority set on the controller are faded out.
    /// </summary>
    public enum PriorityMapIcon
    {
        None,
        Mission
    }
}
