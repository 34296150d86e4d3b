using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys objects after a delay, unless StopDestroy cancels it first.
/// </summary>
public class DeferredReleaseObjects : MonoSingleton<DeferredReleaseObjects>
{
    private readonly Dictionary<GameObject, Coroutine> m_Pending = new Dictionary<GameObject, Coroutine>();

    /// <summary>
    /// A second call for the same object restarts its delay.
    /// </summary>
    public void DeferredDestroy(GameObject go, float delay)
    {
        StopDestroy(go);
        m_Pending[go] = StartCoroutine(DestroyLater(go, delay));
    }

    public void StopDestroy(GameObject go)
    {
        Coroutine routine;
        if (m_Pending.TryGetValue(go, out routine))
        {
            StopCoroutine(routine);
            m_Pending.Remove(go);
        }
    }

    private IEnumerator DestroyLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_Pending.Remove(go);
        Destroy(go);
    }
}
