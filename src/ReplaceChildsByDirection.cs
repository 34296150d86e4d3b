/*
 * Moves every direct child of this object by the offset from A to B, run from the component's
 * context menu.
 */
using UnityEngine;

public class ReplaceChildsByDirection : MonoBehaviour
{
    public Transform A;
    public Transform B;

    [ContextMenu("HH")]
    void MoveChildrenByDirection()
    {
        // Example: A at (0,0,0) and B at (2,0,0) shift each child 2 units along x.
        Vector3 _dir = B.position - A.position;
        for (int i = 0; i < transform.childCount; ++i)
            transform.GetChild(i).position += _dir;
    }
}
