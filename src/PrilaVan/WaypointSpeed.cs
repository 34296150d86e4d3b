namespace PrilaVan
{
    /// <summary>
    /// Pace a bot keeps on its way to a waypoint: standing, walking or running (in a car: 0, 30
    /// and 160 top speed).
    /// </summary>
    public enum WaypointSpeed
    {
        None,
        Half,
        Full
    }
}
