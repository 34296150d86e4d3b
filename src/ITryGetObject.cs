/// <summary>
/// Try pattern: TryGet gives an element through out and tells by its bool whether it did.
/// </summary>
public interface ITryGetObject<T>
{
    bool TryGet(out T elem);
}
