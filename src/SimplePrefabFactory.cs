/*
 * Loads prefabs from Resources by key, caches each loaded asset, and hands out fresh instantiated
 * copies. Subclasses supply the path, the key check and key equality, and the factory also serves
 * as its own key comparer.
 */
using System.Collections.Generic;
using UnityEngine;

internal abstract class SimplePrefabFactory<Key, Value> : IFactoryByKey<Key, Value>, IEqualityComparer<Key> where Value : Object
{
    protected Dictionary<Key, Value> objs;

    public SimplePrefabFactory(int capacity = 10)
    {
        objs = new Dictionary<Key, Value>(capacity);
    }

    protected abstract string GetPath(Key key);
    protected abstract bool CheckKey(Key key);
    public abstract Key[] GetKeys();
    public abstract bool Equals(Key x, Key y);

    public Value Create(Key key)
    {
        Value value;
        return TryCreate(key, out value) ? value : null;
    }

    public bool TryCreate(Key key, out Value value)
    {
        // A true result from CheckKey rejects the key.
        if (CheckKey(key))
        {
            value = null;
            return false;
        }

        Value temp;
        if(!objs.TryGetValue(key, out temp))
        {
            temp = Resources.Load(GetPath(key)) as Value;
            // Failed loads are not cached, so they are tried again on the next call.
            if(temp != null) objs.Add(key, temp);
        }
        // The caller always gets a new instance, never the cached asset itself.
        value = temp == null ? null : Object.Instantiate(temp);
        return value != null;
    }

    public int GetHashCode(Key obj)
    {
        // Hashing uses the key's own GetHashCode, so a subclass's Equals must agree with it for
        // dictionary lookups to work.
        return obj.GetHashCode();
    }
}
