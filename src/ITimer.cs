/// <summary>
/// Delayed one-shot callbacks by id. GetNullID is the id that names no timer.
/// </summary>
public interface ITimer
{
    int GetNullID { get; }
    int AddTimer(float timer, System.Action act, bool unscale = false);
    /// <summary>
    /// Returns the null id, so callers can write id = StopTimer(id).
    /// </summary>
    int StopTimer(int num);
}
