/*
 * Holds one target value behind a settable property and leaves it to subclasses to decide which
 * values match it.
 */
using UnityEngine;

public abstract class AbstractTarget<T> : ITarget<T>
{
    protected T _target;

    public abstract bool CheckTarget(T target);

    public T Target
    {
        get { return _target; }
        set { _target = value; }
    }
}
