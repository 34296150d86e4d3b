namespace PrilaVan
{
    /// <summary>
    /// Stages a whole mission passes through, reported with each MissionChange.
    /// </summary>
    public enum WholeState
    {
        Begin,
        Start,
        StartSubMission,
        EndSubMission,
        WaitEnd,
        Restart,
        End
    }
}
