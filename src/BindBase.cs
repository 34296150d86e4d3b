/*
 * Routes the explicit IBind.Bind call to the subclass's InnerBind and offers a null check that
 * logs the type's name.
 */
using UnityEngine;
public abstract class BindBase : IBind
{
    protected abstract void InnerBind(bool state);
    void IBind.Bind(bool state)
    {
        InnerBind(state);
    }
    protected bool CheckIsNull<T>(T obj) where T : class
    {
        bool result = obj == null;
        if (result)
        {
            Debug.LogError(typeof(T) + " is null");
        }
        return result;
    }
}
