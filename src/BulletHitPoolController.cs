using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows hit effects (sparks, blood, ...) from pooled copies of one prefab per effect index. An
/// inactive copy is reused; when all are busy a new one is made, up to m_MaxPerType, after which
/// the oldest is restarted at the new place.
/// </summary>
public class BulletHitPoolController : MonoSingleton<BulletHitPoolController>
{
    [SerializeField]
    private GameObject[] m_Prefabs = new GameObject[0];
    [SerializeField]
    private int m_MaxPerType = 10;

    private readonly Dictionary<int, List<GameObject>> m_Pools = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// The effect faces out of the struck surface.
    /// </summary>
    public void CreateProjectileHitEffect(int type, ref RaycastHit hit, ref Vector3 dir)
    {
        CreateProjectileHitEffect(type, hit.point, Quaternion.LookRotation(hit.normal));
    }

    /// <summary>
    /// Returns the shown copy, or null when index type has no prefab.
    /// </summary>
    public GameObject CreateProjectileHitEffect(int type, Vector3 pos, Quaternion rot)
    {
        if (type < 0 || type >= m_Prefabs.Length || m_Prefabs[type] == null)
            return null;

        GameObject go = GetFree(type);
        Transform tf = go.transform;
        tf.position = pos;
        tf.rotation = rot;
        go.SetActive(true);
        return go;
    }

    private GameObject GetFree(int type)
    {
        List<GameObject> pool;
        if (!m_Pools.TryGetValue(type, out pool))
        {
            pool = new List<GameObject>();
            m_Pools.Add(type, pool);
        }
        pool.RemoveAll(x => x == null);
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].activeSelf)
                return pool[i];
        }

        GameObject go;
        if (pool.Count < m_MaxPerType)
        {
            go = Instantiate(m_Prefabs[type]);
            pool.Add(go);
        }
        else
        {
            go = pool[0];
            pool.RemoveAt(0);
            pool.Add(go);
        }
        // Deactivated first, so the SetActive(true) that follows restarts the effect.
        go.SetActive(false);
        return go;
    }
}
