/// <summary>
/// An action that can be run and called off.
/// </summary>
public interface ICommand
{
    void Execute();
    void Cancel();
}

/// <summary>
/// An action run on a given object; false when it could not be done.
/// </summary>
public interface ICommand<T>
{
    bool Execute(T obj);
}
