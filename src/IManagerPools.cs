/// <summary>
/// Pools kept under keys: an element is taken from and returned to the pool of its key.
/// </summary>
public interface IManagerPools<TKey, TValue> : IPool<TKey, TValue>
{
}
