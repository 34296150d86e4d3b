namespace DailyMission
{
    /// <summary>
    /// Daily mission kinds whose positions DailyMissionPositions packs; the value indexes its
    /// packet arrays.
    /// </summary>
    public enum MissionType
    {
        Grandma,
        Mechanic,
        Bomber
    }
}
