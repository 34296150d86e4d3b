/// <summary>
/// Hands out objects and takes them back for reuse.
/// </summary>
public interface IPool<T> : IGetObject<T>
{
    bool Return(T elem);
}

public interface IPool<TKey, TValue> : IReturnObjectByKey<TKey, TValue>
{
    TValue Get(TKey key);
    bool TryGet(TKey key, out TValue elem);
}
