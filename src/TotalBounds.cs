/*
 * Stores one combined bounding box computed in the editor from child renderers or colliders, and
 * reports it around the root's current position. The context menu commands move the hierarchy root
 * to the origin with identity rotation, grow the box over each bound, then put the root back. The
 * stored box is therefore relative to the root. Bounds adds the root's current position to the
 * stored center but does not apply the root's rotation.
 */
using UnityEngine;

public class TotalBounds : MonoBehaviour,ITotalBounds
{
    /// <summary>
    /// Serialized so that the box computed in the editor is saved with the object.
    /// </summary>
    [HideInInspector,SerializeField]
    private Bounds m_TotalBounds;

    private Transform m_TF;

    public Bounds Bounds { get { return new Bounds(m_TF.position + m_TotalBounds.center, m_TotalBounds.size); } }

    private void Awake()
    {
        m_TF = transform.root;
    }

    [ContextMenu("Calculate Render Bounds In Childs And Neughbours")]
    private void GetRenderersInNeighbours()
    {
        // Collects the renderers under the parent, so siblings and their children are included. An
        // object without a parent is left unchanged.
        if (transform.parent == null)
        {
            return;
        }

        var bound = transform.parent.GetComponentsInChildren<Renderer>();
        if (bound.Length == 0)
            return;
        CalculateBounds(bound);
    }

    [ContextMenu("Calculate Render Bounds In Childs")]
    private void CalculateBoundsInChild()
    {
        var bound = GetComponentsInChildren<Renderer>();
        if (bound.Length == 0)
            return;
        CalculateBounds(bound);
    }

    [ContextMenu("Calculate Collider Bounds In Childs")]
    private void CalculateCollidersBounds()
    {
        var bound = GetComponentsInChildren<Collider>();

        if (bound.Length == 0)
        {
            return;
        }

        CalculateBounds(bound);
    }

    private void CalculateBounds(Renderer[] rend)
    {
        Transform root = transform;

        while (root.parent != null)
        {
            root = root.parent;
        }

        Vector3 oldPosition = root.position;
        Quaternion oldRotation = root.rotation;

        root.position = TransUtil.V3Zero;
        root.rotation = TransUtil.RotZero;

        // Starting from a zero-size box at the origin keeps the root's pivot inside the result.
        // Example: a single renderer centered at (0,5,0) with size 1 gives a box spanning y from 0
        // to 5.5.
        m_TotalBounds = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);

        for (int i = rend.Length - 1; i >= 0; --i)
        {
            m_TotalBounds.Encapsulate(rend[i].bounds);
        }

        root.position = oldPosition;
        root.rotation = oldRotation;
    }

    /// <summary>
    /// Follows the same steps as the renderer version, using collider bounds instead.
    /// </summary>
    private void CalculateBounds(Collider[] coll)
    {
        Transform root = transform;

        while (root.parent != null)
        {
            root = root.parent;
        }

        Vector3 oldPosition = root.position;
        Quaternion oldRotation = root.rotation;

        root.position = TransUtil.V3Zero;
        root.rotation = TransUtil.RotZero;

        m_TotalBounds = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);

        for (int i = coll.Length - 1; i >= 0; --i)
        {
            m_TotalBounds.Encapsulate(coll[i].bounds);
        }

        root.position = oldPosition;
        root.rotation = oldRotation;
    }
}
