/// <summary>
/// The loop step in which a solver runs.
/// </summary>
public enum TypeUpdate
{
    LateUpdate,
}
