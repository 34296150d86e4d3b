/// <summary>
/// Hands out the instance held under a key.
/// </summary>
public interface IInstanceGetObjectByKey<TKey, TValue>
{
    TValue Get(TKey key);
}
