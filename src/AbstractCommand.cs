/*
 * Base class for commands, which subclasses complete with an execute step and a cancel step.
 */
using UnityEngine;

public abstract class AbstractCommand : ICommand
{
    public abstract void Cancel();

    public abstract void Execute();
}
