/// <summary>
/// Runs the commands handed to it.
/// </summary>
public interface ICommandExecutor<T>
{
    void Execute(T command);
}
