/*
 * Singleton that attaches pooled marker objects to vehicle transforms. AddTarget claims a node and
 * a marker from the pool. RemoveTarget, or a destroyed target, returns the marker and frees the
 * node for reuse. Each frame, Update places every active marker at its target's position plus the
 * node's offset, turned only by the target's yaw. The static wrappers forward to the instance only
 * when Can is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleMarkerController : MonoSingleton<VehicleMarkerController>
{
    private class Node
    {
        public bool      Used;
        public Transform Target;
        public GameObject Marker;
        public Vector3    Offset;
    }

    /// <summary>
    /// Initial capacity of both the node list and the marker pool.
    /// </summary>
    private const int CAP = 15;

    private List<Node> m_Nodes = new List<Node>(CAP);
    private ObjectsPool<GameObject> m_PoolMarkers;

    [SerializeField]
    private GameObject m_Marker;

    #region static

    public static void StaticAddTarget(Transform target, Vector3 offset)
    {
        if (Can)
            m_I.AddTarget(target, offset);
    }

    public static void StaticRemoveTarget(Transform target)
    {
        if (Can)
            m_I.RemoveTarget(target);
    }
    #endregion

    #region Server

    /// <summary>
    /// Factory given to the pool. It returns false and no marker when no prefab is assigned.
    /// </summary>
    private bool CreateMarker(out GameObject mark)
    {
        if (m_Marker)
            mark = Instantiate(m_Marker);
        else
            mark = null;
        return mark != null;
    }

    #endregion

    #region MonoBehaviour

    protected override void OnAwake()
    {
        m_PoolMarkers = new ObjectsPool<GameObject>(CreateMarker, CAP);
    }

    #endregion

    #region methods

    public void AddTarget(Transform target, Vector3 offset)
    {
        if (target == null)
        {
            Debug.LogError(typeof(VehicleMarkerController) + "error: Add Target is null");
            return;
        }
        Node node = null;
        bool findedFree = false;
        // Scans from the end. It returns early if the target is found before a free node, and
        // otherwise stops at the first unused node it reaches and reuses it.
        for (int i = m_Nodes.Count - 1; i >= 0; i--)
        {
            node = m_Nodes[i];
            if (node.Target == target)
                return;
            else
            if (!node.Used)
            {
                findedFree = true;
                break;
            }
        }
        if (!findedFree)
        {
            node = new Node();
            m_Nodes.Add(node);
        }
        node.Used = true;
        node.Target = target;
        node.Offset = offset;
        // The pool can hand back null, and such a node stays in use but is never positioned.
        node.Marker = m_PoolMarkers.Get();
        if (node.Marker != null)
            node.Marker.SetActive(true);
    }

    public void RemoveTarget(Transform target)
    {
        if (target == null)
            return;
        Node node;
        for (int i = m_Nodes.Count - 1; i >= 0; i--)
        {
            node = m_Nodes[i];
            if (node.Used && node.Target == target)
            {
                InnerRemove(node);
                break;
            }
        }
    }

    /// <summary>
    /// Deactivates the marker before returning it, so pooled markers stay hidden until AddTarget
    /// activates them.
    /// </summary>
    private void InnerRemove(Node node)
    {
        node.Used = false;
        node.Target = null;
        if (node.Marker != null)
        {
            node.Marker.SetActive(false);
            m_PoolMarkers.Return(node.Marker);
        }
        node.Marker = null;

    }

    void Update()
    {
        Node node;
        Transform target;
        Vector3 position;
        for (int i = m_Nodes.Count - 1; i >= 0; i--)
        {
            node = m_Nodes[i];
            if (!node.Used)
                continue;
            // Compares with Unity's overloaded null, so a target whose GameObject was destroyed
            // also releases its marker here.
            if (node.Target == null)
            {
                InnerRemove(node);
            }
            else if (node.Marker != null)
            {
                // Only a node that holds a marker is positioned here.
                target = node.Marker.transform;
                position = node.Target.position;
                position += node.Offset;
                target.position = position;
                // Only the yaw is copied, so markers stay upright when the vehicle pitches or
                // rolls.
                target.rotation = Quaternion.Euler(0, node.Target.eulerAngles.y, 0);
            }
        }
    }

    #endregion
}
