/*
 * Maps integer IDs to prefab and parent pairs in a static dictionary shared by every wrapper, so
 * UI can be created by ID from anywhere. Each wrapper's Awake registers its nodes. GetObject
 * instantiates a new copy under the node's parent, and ReturnObject destroys it.
 */
using System.Collections.Generic;
using PrilaVan;
using MissionUI;
using UnityEngine;

public class UIPoolWrapper : MonoBehaviour
{
    private static Dictionary<int, Node> m_AssociativeMassive = new Dictionary<int, Node>(100);

    [SerializeField] private List<Node> m_PrefabsInfo;

    [System.Serializable]
    private class Node
    {
        public int ID = -1;
        public GameObject Prefab;
        public Transform Parent;
    }

    private void Awake()
    {
        for (int i = 0; i < m_PrefabsInfo.Count; ++i)
        {
            // A duplicate ID overwrites the earlier entry, so the last wrapper to run Awake wins.
            if (m_AssociativeMassive.ContainsKey(m_PrefabsInfo[i].ID))
            {
                m_AssociativeMassive[m_PrefabsInfo[i].ID] = m_PrefabsInfo[i];
            }
            else
            {
                m_AssociativeMassive.Add(m_PrefabsInfo[i].ID, m_PrefabsInfo[i]);
            }
        }
    }

    /// <summary>
    /// Destroying a wrapper removes only the map entries that still point at its own nodes.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < m_PrefabsInfo.Count; ++i)
        {
            Node node;
            if (m_AssociativeMassive.TryGetValue(m_PrefabsInfo[i].ID, out node) && node == m_PrefabsInfo[i])
            {
                m_AssociativeMassive.Remove(m_PrefabsInfo[i].ID);
            }
        }
    }

    public static T GetObject<T>(int type) where T : Component
    {
        Node node;
        // Unknown IDs, including ones removed when their wrapper was destroyed, log an error and
        // return null.
        if (!m_AssociativeMassive.TryGetValue(type, out node))
        {
            Debug.LogError(typeof(UIPoolWrapper) + " error: prefab no exist " + type);
            return null;
        }

        // If the prefab lacks a T component the result is null, though the instance is still
        // created.
        GameObject go = Instantiate(node.Prefab, node.Parent, false);
        return go.GetComponent<T>();
    }

    public static void ReturnObject<T>(T ui) where T : Component
    {
        if (ui == null || ui.gameObject == null)
        {
            return;
        }
        Destroy(ui.gameObject);
    }
}
