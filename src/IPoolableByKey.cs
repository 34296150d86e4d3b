/// <summary>
/// A pooled element that knows its key and is given the method that returns it to its pool.
/// </summary>
public interface IPoolableByKey<TKey, TValue> : IPoolable
{
    TKey Key { get; }
    void SetPool(CheckMethod<TValue> returnToPool);
}
