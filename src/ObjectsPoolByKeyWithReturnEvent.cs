/*
 * Keyed pool that raises ReturnEvent after each successful Return. Subscribers are kept in a
 * Container, so they can also be dropped by their container ID.
 */
using System.Collections.Generic;

public sealed class ObjectsPoolByKeyWithReturnEvent<TKey, TValue> : ObjectsPoolByKey<TKey, TValue> where TValue : class
{
    private Container<EmptyMethod<TKey, TValue>> containerListeners = new Container<EmptyMethod<TKey, TValue>>(); 

    public ObjectsPoolByKeyWithReturnEvent(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) :
        base(_factory, capacity, compare) { }

    public override bool Return(TKey key, TValue elem)
    {
        bool flag = base.Return(key, elem);
        // Listeners hear only about returns the base class accepted.
        if (flag) DelegateToListeners(key, elem);
        return flag;
    }

    public event EmptyMethod<TKey, TValue> ReturnEvent
    {
        add { containerListeners.Add(value); }
        remove { containerListeners.Remove(value); }
    }

    public void RemoveListenerByID(int id)
    {
        containerListeners.Remove(id);
    }

    private void DelegateToListeners(TKey key, TValue elem)
    {
        EmptyMethod<TKey, TValue> temp;
        List<NodeByID<EmptyMethod<TKey, TValue>>> list = containerListeners.Objects;
        // Iterates backward so that removing a null entry does not skip others. The most recently
        // added listener runs first.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            temp = list[i].Value;
            if(temp == null) containerListeners.RemoveAt(i);
            else temp(key, elem);
        }
    }
}
