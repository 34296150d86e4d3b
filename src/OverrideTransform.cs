/*
 * Applies the enabled position, rotation, scale and parent overrides in OnEnable. They go to the
 * object spawned by a waypoint spawner on this GameObject, or to this transform when there is no
 * spawner. If the spawner has not spawned yet, a coroutine waits until it has and then applies
 * them.
 */
using UnityEngine;


public class OverrideTransform : MonoBehaviour
{
    // Position
    [SerializeField, Header("Position:")]
    private bool overridePosition = false;
    [SerializeField]
    private Vector3 newPosition;

    // Rotation
    [SerializeField, Header("Rotation:")]
    private bool overrideRotation = false;
    [SerializeField]
    private Vector3 newRotation;

    // Scale
    [SerializeField, Header("Scale:")]
    private bool overrideScale = false;
    [SerializeField]
    private Vector3 newScale;

    // Parent
    [SerializeField, Header("Parent:")]
    private bool overrideParent = false;
    [SerializeField]
    private Transform newParent;


    private Transform spawnedTR;
    private PrilaVan.IObjectForWaypoint thisSpawner = null;

    private void OnEnable()
    {
        if (thisSpawner == null)
            thisSpawner = GetComponent<PrilaVan.IObjectForWaypoint>();

        if (thisSpawner != null)
        {
            if (thisSpawner.Get() != null)
            {
                OverrideRB(thisSpawner.Get().transform);
            }
            else
                StartCoroutine(OverrideWhenSpawned());
        }
        else
            OverrideRB(transform);
    }

    private System.Collections.IEnumerator OverrideWhenSpawned()
    {
        yield return new WaitUntil(() => thisSpawner.Get() != null);
        OverrideRB(thisSpawner.Get().transform);
    }

    bool OverrideRB(Transform patient)
    {
        if (patient)
        {
            // Position
            if (overridePosition)
            {
                patient.position = newPosition;
            }

            // Rotation
            if (overrideRotation)
            {
                // newRotation holds Euler angles in degrees.
                patient.rotation = Quaternion.Euler(newRotation);
            }

            // Scale
            if (overrideScale)
            {
                patient.localScale = newScale;
            }

            // Parent
            if (overrideParent)
            {
                // Parent is set last, and assigning Transform.parent keeps world placement, so the
                // position and rotation above stay in world space while localScale may change to
                // keep the world scale.
                patient.parent = newParent;
            }

            return true;
        }
        return false;
    }
}
