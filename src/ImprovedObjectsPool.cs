/*
 * Pool for IPoolable objects that calls RecycleInPool on each element as it is returned and
 * RemoveFromPool as it leaves. It can also make a number of elements when it is built.
 */
using System;

public class ImprovedObjectsPool<T> : ObjectsPool<T> where T : class, IPoolable
{
    /// <summary>
    /// Default capacity is twice the processor count, and no elements are made up front.
    /// </summary>
    public ImprovedObjectsPool(FactoryMethod<T> factory) : this(factory, Environment.ProcessorCount * 2, 0) { }
    public ImprovedObjectsPool(FactoryMethod<T> _factory, int capacity, int countCreate) : base(_factory, capacity)
    {
        T elem;
        // Factory failures are skipped, so fewer than countCreate elements may end up stored.
        for(int i = 0; i < countCreate; i++)
        {
            if(factory(out elem))
            {
                elems.Add(elem);
            }
        }
    }


    protected override void RemoveCallBack(T elem)
    {
        if (elem != null) elem.RemoveFromPool();
    }

    public override bool Return(T elem)
    {
        if(elem != null)
        {
            elem.RecycleInPool();
            return base.Return(elem);
        }
        // A null element counts as success, but nothing is stored.
        return true;
    }

    public override void Clear()
    {
        // Each stored element is told it leaves the pool before the base class empties the list.
        for (int i = elems.Count - 1; i >= 0; i--) RemoveCallBack(elems[i]);
        base.Clear();
    }
}
