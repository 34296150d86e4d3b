public interface IFactoryByKey<TKey, TValue>
{
    bool TryCreate(TKey key, out TValue elem);
    /// <summary>
    /// The keys this factory can make objects for.
    /// </summary>
    TKey[] GetKeys();
}
