/*
 * When enabled, sets enabled to newEnabled on each collider of the object spawned by a waypoint
 * spawner on this GameObject. With no spawner, it uses this GameObject's own colliders; if the
 * spawner has not spawned yet, nothing happens. Nothing changes unless overrideEnabled is set.
 */
using UnityEngine;
using PrilaVan;

public class OverrideColliders : MonoBehaviour
{
    [SerializeField, Header("Enabled:")]
    private bool overrideEnabled = false;
    [SerializeField]
    private bool newEnabled = false;

    private Collider[] colliders;
    private IObjectForWaypoint thisSpawner = null;

    private void OnEnable()
    {
        if (thisSpawner == null)
            thisSpawner = GetComponent<IObjectForWaypoint>();

        if (thisSpawner != null)
        {
            var spawnedObj = thisSpawner.Get();
            if (spawnedObj != null)
                OverrideCol(spawnedObj.GetComponents<Collider>());
        }
        else
            OverrideCol(GetComponents<Collider>());
    }

    /// <summary>
    /// Returns true whenever colliders were found, even if overrideEnabled left them unchanged.
    /// </summary>
    bool OverrideCol(Collider[] patients)
    {
        if (patients != null && patients.Length > 0)
        {
            for (int i = 0; i < patients.Length; i++)
            {
                if (overrideEnabled)
                {
                    patients[i].enabled = newEnabled;
                }
            }


            return true;
        }

        return false;
    }

}
