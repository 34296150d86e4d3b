/*
 * Maps integer IDs to pools of T and forwards Get and Return to the pool registered under an ID.
 * The pool found last is cached together with its ID, so repeated calls with the same ID skip the
 * dictionary lookup.
 */
using System.Collections.Generic;

public class ManagerPools<T> : IManagerPools<int, T> where T : class
{
    private Dictionary<int, IPool<T>> pools;
    private IPool<T> cachePool;
    private int cacheId;

    public ManagerPools(int capacity = 10)
    {
        pools = new Dictionary<int, IPool<T>>(capacity);
    }

    public T Get(int id)
    {
        // The call resolves to the element overload, so value is null when no pool has this ID,
        // and otherwise it is whatever that pool's TryGet gives.
        T value;
        TryGet(id, out value);
        return value;
    }

    public bool TryGet(int id, out IPool<T> pool)
    {
        // If id equals the cached ID and the cached pool is set, the dictionary is skipped.
        // Otherwise TryGetValue overwrites cachePool, leaving it null on a miss, which forces a
        // fresh lookup on the next call.
        if (cacheId == id ? cachePool != null || pools.TryGetValue(id, out cachePool) : pools.TryGetValue(id, out cachePool))
        {
            cacheId = id;
            pool = cachePool;
            return true;
        }
        pool = null;
        return false;
    }

    public bool TryGet(int id, out T elem)
    {
        if (cacheId == id ? cachePool != null || pools.TryGetValue(id, out cachePool) : pools.TryGetValue(id, out cachePool))
        {
            cacheId = id;
            return cachePool.TryGet(out elem);
        }
        elem = null;
        return false;
    }

    public bool Add(int id, IPool<T> pool)
    {
        // Null pools and IDs already taken are refused, so a registered pool is never replaced and
        // the cached pool cannot go stale.
        if(pool == null || pools.ContainsKey(id)) return false;
        pools.Add(id, pool);
        return true;
    }

    public bool Return(int id, T elem)
    {
        if(cacheId == id ? cachePool != null || pools.TryGetValue(id, out cachePool) : pools.TryGetValue(id, out cachePool))
        {
            cacheId = id;
            // The pool's own Return result is ignored, so true only means that the ID was found.
            cachePool.Return(elem);
            return true;
        }
        return false;
    }
}
