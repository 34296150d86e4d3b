using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small pool of checkpoint arrows, created from m_Prefab under this transform as needed and
/// reused once returned.
/// </summary>
public class MiniPullCheckArrow : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Prefab;

    private readonly List<Transform> m_Used = new List<Transform>();
    private readonly Stack<Transform> m_Free = new Stack<Transform>();

    public Transform Get()
    {
        Transform arrow = m_Free.Count > 0 ? m_Free.Pop() : Instantiate(m_Prefab, transform, false).transform;
        arrow.gameObject.SetActive(true);
        m_Used.Add(arrow);
        return arrow;
    }

    /// <summary>
    /// An arrow this pool did not hand out is ignored.
    /// </summary>
    public void Return(Transform arrow)
    {
        if (!m_Used.Remove(arrow))
            return;

        arrow.gameObject.SetActive(false);
        m_Free.Push(arrow);
    }

    /// <summary>
    /// Shows or hides every arrow in use; they stay in use.
    /// </summary>
    public void ActivityUsedArrows(bool state)
    {
        for (int i = 0; i < m_Used.Count; i++)
            m_Used[i].gameObject.SetActive(state);
    }

    public void ClearAll()
    {
        for (int i = m_Used.Count - 1; i >= 0; i--)
            Return(m_Used[i]);
    }
}
