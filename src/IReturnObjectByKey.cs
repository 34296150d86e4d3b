/// <summary>
/// Hands an element back under its key; Return reports the outcome as a bool.
/// </summary>
public interface IReturnObjectByKey<TKey, TValue>
{
    bool Return(TKey key, TValue elem);
}
