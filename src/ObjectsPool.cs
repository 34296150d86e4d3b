using System.Collections.Generic;

/// <summary>
/// Keeps idle objects for reuse and makes a new one with the factory when none is idle.
/// </summary>
public class ObjectsPool<T> : IPool<T>
{
    protected FactoryMethod<T> factory;
    protected List<T> elems;

    public ObjectsPool(FactoryMethod<T> _factory, int capacity)
    {
        factory = _factory;
        // A negative capacity is clamped to 0 because List throws on it.
        elems = new List<T>(capacity < 0 ? 0 : capacity);
    }

    public T Get()
    {
        T elem;
        return TryGet(out elem) ? elem : default(T);
    }

    /// <summary>
    /// Takes the last idle element, dropping null entries on the way; RemoveCallBack fires for it.
    /// With none idle the factory makes one, and its result is returned.
    /// </summary>
    public bool TryGet(out T elem)
    {
        for (int i = elems.Count - 1; i >= 0; i--)
        {
            elem = elems[i];
            elems.RemoveAt(i);
            if (elem != null)
            {
                RemoveCallBack(elem);
                return true;
            }
        }
        return factory(out elem);
    }

    public virtual bool Return(T elem)
    {
        if (elem == null) return false;
        elems.Add(elem);
        return true;
    }

    /// <summary>
    /// Drops every idle element without RemoveCallBack; overrides may notify them first.
    /// </summary>
    public virtual void Clear()
    {
        elems.Clear();
    }

    protected virtual void RemoveCallBack(T elem) { }
}
