/*
 * Keeps a list of non-null elements, each tagged with an integer ID handed out by Add, so callers
 * can later remove entries either by the element or by that ID. The nodes that pair an ID with an
 * element come from one static pool shared by every container of the same T. A removed node is
 * cleared before it goes back to that pool.
 */
using System.Collections.Generic;

public class Container<T> where T: class
{
    private static ObjectsPool<NodeByID<T>> nodePool = new ObjectsPool<NodeByID<T>>(CreateNode, 10);

    private List<NodeByID<T>> elems = new List<NodeByID<T>>();
    /// <summary>
    /// Holds the last ID handed out. The first Add yields int.MinValue + 1, and removing the node
    /// with the newest ID steps this back so that the ID is handed out again.
    /// </summary>
    private int ids = int.MinValue;

    public Container() { }

    private static bool CreateNode(out NodeByID<T> Node)
    {
        Node = new NodeByID<T>();
        return true;
    }

    public List<NodeByID<T>> Objects { get { return elems; } }

    public int Add(T elem)
    {
        int id = 0;
        // A null element is not stored, and Add then returns 0.
        if (elem != null) elems.Add(nodePool.Get().Set((id = ++ids), elem));
        return id;
    }

    public void Remove(T listener)
    {
        if (listener == null) return;
        // Walks backward so that RemoveAt does not shift entries still to be visited. Every node
        // holding this same reference is removed.
        for (int i = elems.Count - 1; i >= 0; i--)
        {
            if(elems[i].Value == listener) InnerRemoveAt(elems[i], i);
        }
    }

    public void Remove(int ID)
    {
        for (int i = elems.Count - 1; i >= 0; i--)
        {
            if (elems[i].ID == ID) InnerRemoveAt(elems[i], i);
        }
    }

    private void InnerRemoveAt(NodeByID<T> node, int index)
    {
        if (node.ID == ids) ids--;
        elems.RemoveAt(index);
        nodePool.Return(node.Clear());
    }

    public void RemoveAt(int index)
    {
        if (index >= elems.Count) return;
        InnerRemoveAt(elems[index], index);
    }
}
