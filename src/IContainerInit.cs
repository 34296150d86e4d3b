/// <summary>
/// A component set up by the owner that holds it, once the owner is ready.
/// </summary>
public interface IContainerInit<T>
{
    void InitContainer(T owner);
}
