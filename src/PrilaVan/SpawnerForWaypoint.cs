using System;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Spawns m_Prefab as a child at this transform in Awake (or when Spawn is called) and hands
    /// it out through Get. Spawn does nothing while the instance lives; after Despawn it spawns
    /// anew, and Get spawns anew for a held vehicle that is dead or gone. A subclass whose Awake is
    /// empty spawns only on call.
    /// </summary>
    public class SpawnerForWaypoint : IObjectForWaypoint
    {
        [SerializeField]
        protected GameObject m_Prefab;

        protected GameObject go;

        public override event Action<GameObject> OnSpawn;

        private void Awake()
        {
            Spawn();
        }

        public override GameObject Get()
        {
            // A vehicle held here that burnt out or was destroyed is replaced by a new one.
            if (!ReferenceEquals(go, null) && m_Prefab.GetComponent<VehicleLifeControl>() != null && (go == null || !go.GetComponent<VehicleLifeControl>().Lived))
            {
                go = null;
                Spawn();
            }
            return go;
        }

        public override void Spawn()
        {
            if (go != null)
                return;

            InnerSpawn();
            if (go != null)
                go.SetActive(true);

            // Listeners get the instance only after it has been activated.
            if (OnSpawn != null)
                OnSpawn(go);
        }

        public override void Despawn()
        {
            if (go == null)
                return;
            Destroy(go);
            go = null;
        }

        protected virtual void InnerSpawn()
        {
            go = Instantiate(m_Prefab, transform.position, transform.rotation);
            go.transform.SetParent(transform);
        }
    }
}
