/*
 * Serializable lookup table from keys to objects. The inspector fills m_Nodes, Init copies them
 * into a dictionary using the given key comparer, and Get reads from that dictionary. Init must
 * run before Get, and a missing key returns the type's default.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ObjectByType<TypeKey, TypeObject>
{
    [SerializeField]
    private Node[] m_Nodes;

    private Dictionary<TypeKey, TypeObject> m_Dict;

    protected ObjectByType() { }

    public void Init(IEqualityComparer<TypeKey> m_Comparer)
    {
        m_Dict = new Dictionary<TypeKey, TypeObject>(m_Nodes.Length, m_Comparer);

        TypeKey type;

        for (int i = 0; i < m_Nodes.Length; i++)
        {
            type = m_Nodes[i].Type;

            // When keys repeat, the first node wins and later ones are skipped instead of
            // throwing.
            if (m_Dict.ContainsKey(type))
                continue;

            m_Dict.Add(type, m_Nodes[i].Obj);
        }
    }

    public TypeObject Get(TypeKey type)
    {
        TypeObject obj;

        if (m_Dict.TryGetValue(type, out obj))
            return obj;

        return default(TypeObject);
    }

    /* --------------------- NODE ---------------------*/
    [System.Serializable]
    private class Node
    {
        public TypeKey Type;
        public TypeObject Obj;
    }
}
