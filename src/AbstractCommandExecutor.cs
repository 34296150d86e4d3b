/// <summary>
/// Runs any ICommand by calling its Execute directly, with no queueing or cancel handling.
/// </summary>
public abstract class AbstractCommandExecutor : ICommandExecutor<ICommand>
{
    public void Execute(ICommand command)
    {
        command.Execute();
    }
}
