/*
 * Keeps m_MainSpawner stopped from Awake until m_Zone is first entered or ManualEnableSpawning is
 * called, whichever comes first. Either way, the zone hook is then removed.
 */
using UnityEngine;

namespace ZombieSpawner
{
    public class ZombieBoxSpawnerTrigger : MonoBehaviour
    {
        [SerializeField]
        private ZombieMainSpawner m_MainSpawner;

        [SerializeField]
        private TriggerZone m_Zone;

        private void Awake()
        {
            if (!m_MainSpawner)
            {
                m_MainSpawner = GetComponent<ZombieMainSpawner>();
            }

            if (m_MainSpawner)
            {
                m_MainSpawner.Stop = true;
            }
            else
            {
                // Without a spawner, the zone is never hooked.
                return;
            }

            if (m_Zone)
            {
                m_Zone.Enter += EnableSpawning;
            }
        }

        private void EnableSpawning()
        {
            m_MainSpawner.Stop = false;

            m_Zone.Enter -= EnableSpawning;
        }

        /// <summary>
        /// Null-checked, so it works even when no zone was set. ActiveZombieWave in the rescue
        /// missions calls this method.
        /// </summary>
        public void ManualEnableSpawning()
        {
            if (m_MainSpawner)
            {
                m_MainSpawner.Stop = false;
            }

            if (m_Zone)
            {
                m_Zone.Enter -= EnableSpawning;
            }
        }

    }
}
