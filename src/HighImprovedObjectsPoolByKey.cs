/*
 * Keyed pool whose elements know their own key. Each element the factory makes in Get is given
 * this pool's Return through SetPool, so the element can put itself back without the caller
 * supplying a key.
 */
using System.Collections.Generic;

public sealed class HighImprovedObjectsPoolByKey<TKey, TValue> : ImprovedObjectsPoolByKey<TKey, TValue> where TValue : class, IPoolableByKey<TKey, TValue>
{
    private CheckMethod<TValue> forSetPool;

    public HighImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) :
        this(_factory.TryCreate, capacity, compare)
    {
    }

    public HighImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) :
        base(_factory, capacity, compare)
    {
        // The delegate is built once, so every element receives the same bound Return.
        forSetPool = Return;
    }

    public bool Return(TValue elem)
    {
        if (elem == null) return false;
        // The key is read from the element itself.
        return Return(elem.Key, elem);
    }

    protected override void GetCallBack(TKey key, TValue elem)
    {
        if (elem != null) elem.SetPool(forSetPool);
    }
}
