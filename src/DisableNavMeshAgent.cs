/*
 * Turns off the NavMeshAgent on this GameObject, or failing that on the object held by an
 * IObjectForWaypoint here. Only when that current object has no agent does it subscribe to
 * OnSpawn, so each later spawn gets its agent disabled.
 */
using UnityEngine;
using PrilaVan;
using UnityEngine.AI;

public class DisableNavMeshAgent : MonoBehaviour
{
    void Start()
    {
        if (DisableAgent(gameObject))
        {
            return;
        }

        IObjectForWaypoint IOFW = GetComponent<IObjectForWaypoint>();
        if (IOFW == null)
        {
            return;
        }
        if (DisableAgent(IOFW.Get()))
        {
            return;
        }

        IOFW.OnSpawn += OnSpawn;
    }

    private void OnSpawn(GameObject obj)
    {
        DisableAgent(obj);
    }

    private bool DisableAgent(GameObject obj)
    {
        if(obj == null)
        {
            return false;
        }
        NavMeshAgent NMA = obj.GetComponent<NavMeshAgent>();
        if (NMA != null)
        {
            NMA.enabled = false;
            return true;
        }
        return false;
    }
}
