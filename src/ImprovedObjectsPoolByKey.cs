/*
 * Keyed pool for IPoolable elements. Each element is told RecycleInPool when it is returned and
 * RemoveFromPool whenever it leaves a key's list, whether through Get, Remove, RemoveCount or
 * either Clear.
 */
using System.Collections.Generic;

public class ImprovedObjectsPoolByKey<TKey, TValue> : ObjectsPoolByKey<TKey, TValue> where TValue : class, IPoolable
{
    public ImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) :
        base(_factory.TryCreate, capacity, compare) { }
    public ImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) :
        base(_factory, capacity, compare) { }

    protected override void RemoveCallBack(TKey key, TValue elem)
    {
        if (elem != null) elem.RemoveFromPool();
    }

    public override bool Return(TKey key, TValue elem)
    {
        if (elem != null)
        {
            // RecycleInPool runs before the base class looks up the key, so it is called even when
            // the key has no list and Return then yields false.
            elem.RecycleInPool();
            return base.Return(key, elem);
        }
        return false;
    }

    public override void Clear(TKey key)
    {
        List<TValue> list;
        if(elems.TryGetValue(key, out list))
        {
            // Notifies each element, then empties the list but keeps the key, so later returns
            // under that key still succeed.
            for (int i = list.Count - 1; i >= 0; i--) RemoveCallBack(key, list[i]);
            list.Clear();
        }
    }

    public override void Clear()
    {
        List<TValue> list;
        foreach (TKey key in elems.Keys)
        {
            list = elems[key];
            for(int i = list.Count - 1; i >= 0; i--) RemoveCallBack(key, list[i]);
        }
        // The base Clear then drops every key.
        base.Clear(); 
    }
}
