/// <summary>
/// Holds one target; CheckTarget tells whether the given one is the target held.
/// </summary>
public interface ITarget<T>
{
    T Target { get; set; }

    bool CheckTarget(T target);
}
