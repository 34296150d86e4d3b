/*
 * Points a GetIn waypoint at the vehicle a spawner produces. If the spawner already holds an
 * object at awake time, its VehicleInfo becomes the target at once; otherwise the waypoint waits
 * for the spawner's OnSpawn event.
 */
using UnityEngine;

namespace PrilaVan
{
    public sealed class GetInWithSpawner : GetIn
    {
        [SerializeField] IObjectForWaypoint m_Spawner;

        protected override void OnAwake()
        {
            GameObject go = m_Spawner.Get();
            if(go == null)
            {
                m_Spawner.OnSpawn += OnSpawn;
            }
            else
            {
                SetTarget(go.GetComponent<VehicleInfo>());
            }
        }

        private void OnSpawn(GameObject go)
        {
            // Null spawns are ignored and the subscription stays in place. After the first
            // non-null object the handler unsubscribes itself, so later spawns don't retarget.
            if (go == null) return;

            m_Spawner.OnSpawn -= OnSpawn;
            SetTarget(go.GetComponent<VehicleInfo>());
        }
    }
}
