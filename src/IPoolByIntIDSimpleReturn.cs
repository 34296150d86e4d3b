/// <summary>
/// Gives objects by int id and takes them back.
/// </summary>
public interface IPoolByIntIDSimpleReturn<T>
{
    T Get(int id);
    bool TryGet(int id, out T obj);
    bool Return(T obj);
}
