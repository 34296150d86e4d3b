/*
 * Retargets each zombie spawned by m_MainSpawner when THISISSPAAAAAAAAWN fires. With random on, it
 * picks uniformly from m_NewTargetSpawners, or from m_NewTargetTRs if that array is empty. With
 * random off, m_NewTargetSpawner's object takes precedence over m_NewTargetTR. Spawns without a
 * McLifeMover, or with no target configured, keep their own target.
 */
using UnityEngine;
using PrilaVan;

namespace ZombieSpawner
{
    public class ZombieBoxSpawnerOverrideTarget : MonoBehaviour
    {
        [SerializeField]
        private ZombieMainSpawner m_MainSpawner;

        [SerializeField]
        private IObjectForWaypoint m_NewTargetSpawner;

        [SerializeField]
        private Transform m_NewTargetTR;

        [SerializeField]
        private bool random;

        [SerializeField]
        private IObjectForWaypoint[] m_NewTargetSpawners;

        [SerializeField]
        private Transform[] m_NewTargetTRs;

        private McLifeMover objLifeMover;

        private void Awake()
        {
            // Without an assigned spawner, it uses one on the same GameObject.
            if (!m_MainSpawner)
            {
                m_MainSpawner = GetComponent<ZombieMainSpawner>();
            }

            m_MainSpawner.THISISSPAAAAAAAAWN += OverrideTarget;
        }

        private void OverrideTarget(GameObject obj)
        {
            objLifeMover = obj.GetComponent<McLifeMover>();

            if (objLifeMover)
            {
                if (random)
                {
                    if(m_NewTargetSpawners.Length > 0)
                    {
                        // Random.Range with int bounds excludes the upper bound, so the index
                        // always falls inside the array.
                        objLifeMover.SetNewTarget(m_NewTargetSpawners[Random.Range(0, m_NewTargetSpawners.Length)].Get().transform, true);
                    }else if(m_NewTargetTRs.Length > 0)
                    {
                        objLifeMover.SetNewTarget(m_NewTargetTRs[Random.Range(0, m_NewTargetTRs.Length)], true);
                    }
                }
                else
                {
                    if (m_NewTargetSpawner)
                    {
                        objLifeMover.SetNewTarget(m_NewTargetSpawner.Get().transform, true);
                    }
                    else if (m_NewTargetTR)
                    {
                       objLifeMover.SetNewTarget(m_NewTargetTR, true);
                    }
                }
            }
        }
    }
}
