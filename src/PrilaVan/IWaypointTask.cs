namespace PrilaVan
{
    /// <summary>
    /// A waypoint task with its completion and failure conditions of type T.
    /// </summary>
    public interface IWaypointTask<T>
    {
        T Condition { get; set; }
        T FailedCondition { get; set; }
    }
}
