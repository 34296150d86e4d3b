/*
 * Kill variant whose target comes from a spawner's current object in Start, before the base lookup
 * of its ILife.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
namespace PrilaVan
{
    public class KillWithSpawner : Kill
    {
        [SerializeField] private IObjectForWaypoint m_Spawner;

        protected override void InitTarget()
        {
            // Get() must return an object by Start. Its transform replaces any serialized target.
            SetTarget(m_Spawner.Get().transform);
            base.InitTarget();
        }
    }
}
