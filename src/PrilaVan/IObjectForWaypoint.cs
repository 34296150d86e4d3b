/*
 * Abstract component that spawns, despawns and returns one GameObject and exposes an OnSpawn
 * event.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
    public abstract class IObjectForWaypoint: MonoBehaviour, IInstanceGetObject<GameObject>
    {
        public abstract GameObject Get();
        public abstract void Spawn();
        public abstract void Despawn();

        public abstract event Action<GameObject> OnSpawn;
    }
}
