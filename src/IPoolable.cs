/// <summary>
/// An element that is told when it goes back into a pool and when it leaves one.
/// </summary>
public interface IPoolable
{
    void RecycleInPool();
    void RemoveFromPool();
}
