namespace PrilaVan
{
    /// <summary>
    /// Payload passed to a waypoint's Check: what just happened (a position reached, a car
    /// entered or left, cargo taken). Each task reads only the kind it waits for.
    /// </summary>
    public interface IData
    {
    }
}
