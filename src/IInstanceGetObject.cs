/// <summary>
/// Hands out the one instance it holds (a spawned object, say); null while it holds none.
/// </summary>
public interface IInstanceGetObject<T>
{
    T Get();
}
