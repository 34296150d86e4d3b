/*
 * Pools elements in separate lists, one per key, and makes a new element with a factory method
 * whenever a key's list holds no usable element. A key's list only comes into being after the
 * factory first succeeds for that key, and Return refuses keys that have no list. As a result,
 * elements can only go back under keys the pool has already produced for. Subclasses hook in
 * through RemoveCallBack, which runs as an element leaves a list, and GetCallBack, which runs on
 * each freshly made element.
 */
using System.Collections.Generic;

public class ObjectsPoolByKey<TKey, TValue> : IPool<TKey, TValue>, IReturnObjectByKey<TKey, TValue> where TValue : class
{
    protected const int countDefCapacity = 10;

    private FactoryMethod<TKey, TValue> factory;
    protected Dictionary<TKey, List<TValue>> elems;

    public ObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare = null)
    {
        factory = _factory;

        if (compare == null)
        {
            // A negative capacity is clamped to 0, and a null comparer means the key type's
            // default equality.
            elems = new Dictionary<TKey, List<TValue>>(capacity < 0 ? 0 : capacity);
        }
        else
        {
            elems = new Dictionary<TKey, List<TValue>>(capacity < 0 ? 0 : capacity, compare);
        }
    }

    public int Count(TKey key)
    {
        List<TValue> list;
        if(elems.TryGetValue(key, out list))
        {
            return list.Count;
        }
        return 0;
    }

    public virtual bool Return(TKey key, TValue elem)
    {
        if (elem == null) return false;
        List<TValue> list;
        if(!elems.TryGetValue(key, out list)) return false;
        list.Add(elem);
        return true;
    }

    public TValue Get(TKey key)
    {
        TValue value;
        return TryGet(key, out value) ? value : null;
    }

    public bool TryGet(TKey key, out TValue elem)
    {
        List<TValue> list;
        if(elems.TryGetValue(key, out list))
        {
            // Takes elements from the end of the list. Null entries are removed and discarded
            // until a real element is found.
            for(int i = list.Count - 1; i >= 0; i--)
            {
                elem = list[i];
                list.RemoveAt(i);
                if(elem != null)
                {
                    RemoveCallBack(key, elem);
                    return true;
                }
            }
        }
        // This point is reached when the key has no list, or when every entry was null. The new
        // element is handed out to the caller, not stored.
        bool flag = factory(key, out elem);
        if (flag)
        {
            // The first success for a key creates its empty list, which later Return calls need.
            if(list == null)
            {
                elems.Add(key, new List<TValue>(countDefCapacity));
            }
            GetCallBack(key, elem);
        }
        return flag;
    }

    public bool Remove(TKey key, TValue elem)
    {
        if (elem == null) return false;
        List<TValue> list;
        if(!elems.TryGetValue(key, out list)) return false;
        // Only the first matching entry is removed, compared by reference, searching from the end.
        for(int i = list.Count - 1; i >= 0; i--)
        {
            if(list[i] == elem)
            {
                list.RemoveAt(i);
                RemoveCallBack(key, elem);
                return true;
            }
        }
        return false;
    }

    public bool RemoveWithReference(TKey key, TValue elem)
    {
        bool flag = Remove(key, elem);
        if (flag) elem = null;
        return flag;
    }


    protected virtual void RemoveCallBack(TKey key, TValue elem) { }
    protected virtual void GetCallBack(TKey key, TValue elem) { }

    /// <summary>
    /// Empties a key's list without any callbacks but keeps the key, so Return still works for that
    /// key.
    /// </summary>
    public virtual void Clear(TKey key)
    {
        List<TValue> list;
        if(elems.TryGetValue(key, out list))
        {
            list.Clear();
        }
    }
    public virtual void Clear()
    {
        // Drops every key, so Return fails for a key until Get makes a new element under it.
        elems.Clear();
    }

    public void SetFactoryMethod(FactoryMethod<TKey, TValue> _factory)
    {
        // A null factory is ignored and the current one is kept.
        if(_factory != null)factory = _factory;
    }

    public void RemoveCount(TKey key, int count)
    {
        if (count <= 0) return;
        List<TValue> list;
        if(!elems.TryGetValue(key, out list)) return;

        int countTemp = list.Count;
        if(count >= countTemp)
        {
            Clear(key);
            return;
        }

        // Turns count into the number of entries to keep. For example, with 5 entries and count 2
        // this gives 3, and the loop removes indexes 4 and 3 from the end.
        count = countTemp - count;

        TValue temp;
        for(int i = countTemp - 1; i >= count; i--)
        {
            temp = list[i];
            list.RemoveAt(i);
            RemoveCallBack(key, temp);
        }
    }
}
