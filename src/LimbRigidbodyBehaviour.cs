/*
 * Gives a loose limb heavier drag once it first touches a layer in layerMask, so it settles
 * instead of sliding. OnDisable restores the drag read in Awake, so a reused piece falls freely
 * again.
 */
using UnityEngine;

public class LimbRigidbodyBehaviour : MonoBehaviour
{

    [SerializeField] private LayerMask layerMask;
    [SerializeField] private Rigidbody thisRB;
    [SerializeField] private float groundedDrag = 2;
    [SerializeField] private float groundedAngularDrag = 1;

    private float dragTemp;
    private float angDragTemp;
    private bool isInited;
    private bool dropped;

    private void Awake()
    {
        if (thisRB)
        {
            dragTemp = thisRB.drag;
            angDragTemp = thisRB.angularDrag;
            isInited = true;
        }
    }

    private void OnDisable()
    {
        if (dropped) {
            thisRB.drag = dragTemp;
            thisRB.angularDrag = angDragTemp;
            dropped = false;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Layer bit test: a collider on layer 8 gives 256, and that bit must be set in the mask.
        if (isInited && dropped == false
            && ((1 << collision.collider.gameObject.layer) & layerMask) != 0)
        {
            thisRB.drag = groundedDrag;
            thisRB.angularDrag = groundedAngularDrag;
            dropped = true;
        }
    }
}
