namespace PrilaVan
{
    /// <summary>
    /// Raised by a waypoint task on activation, deactivation and failure.
    /// </summary>
    public delegate void WaypointEvent();
}
