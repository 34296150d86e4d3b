/*
 * On any collision, moves this object to the configured layer; the default -1 leaves the layer
 * unchanged.
 */
using UnityEngine;

public class IgnoringOnCollision : MonoBehaviour {

	[SerializeField]
    int changeLayerOnCollision = -1;

    void OnCollisionEnter(Collision collision)
    {
        if (changeLayerOnCollision >= 0)
        {
            gameObject.layer = changeLayerOnCollision;
        }
    }
}
