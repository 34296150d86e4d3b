/*
 * Tracks the zombies spawned by m_MainSpawner and retargets all still-tracked ones when m_Zone is
 * entered, or when one of them dies if TriggeredByDeath is set, then raises OnTriggered. Awake
 * wires nothing unless both a spawner and some target are set. AddMonster fills objLifes and
 * OnDeadAction removes the dead. OverrideTarget retargets the tracked zombies and then empties
 * objLifes, while later spawns keep being tracked.
 */
using UnityEngine;
using PrilaVan;
using System.Collections.Generic;

namespace ZombieSpawner
{
    public class ZombieBoxSpawnerOverrideTargetTrigger : MonoBehaviour
    {
        [SerializeField]
        private ZombieMainSpawner m_MainSpawner;

        [SerializeField]
        private IObjectForWaypoint m_NewTargetSpawner;

        [SerializeField]
        private Transform m_NewTargetTR;

        [SerializeField]
        private TriggerZone m_Zone;

        [SerializeField]
        private bool newTargetIsPlayer;

        [SerializeField]
        private bool TriggeredByDeath;

        [SerializeField]
        private UnityEngine.Events.UnityEvent OnTriggered;

        private McLifeMover objLifeMover;

        private LifeControl objLifeControl;

        private Dictionary<LifeControl, McLifeMover> objLifes = new Dictionary<LifeControl, McLifeMover>();

        private void Awake()
        {
            if (!m_MainSpawner)
            {
                m_MainSpawner = GetComponent<ZombieMainSpawner>();
            }

            if (m_MainSpawner)
            {
                // With no target configured, Awake returns before hooking the zone as well, so the
                // component does nothing.
                if(newTargetIsPlayer || m_NewTargetTR || m_NewTargetSpawner)
                {
                    m_MainSpawner.THISISSPAAAAAAAAWN += AddMonster;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (m_Zone)
            {
                m_Zone.Enter += OverrideTarget;
            }
        }


        private void AddMonster(GameObject obj)
        {
            objLifeControl = obj.GetComponent<LifeControl>();

            objLifeMover = obj.GetComponent<McLifeMover>();

            if (objLifeControl && objLifeMover)
            {
                // Dictionary.Add throws if this LifeControl is already tracked. Spawns lacking
                // either component are ignored.
                objLifes.Add(objLifeControl, objLifeMover);

                objLifeControl.AfterDeath += OnDeadAction;
            }
        }

        private void OnDeadAction(object sender, DeathArgs e)
        {
            LifeControl lifeControl = (LifeControl)sender;

            lifeControl.AfterDeath -= OnDeadAction;

            // The dead zombie leaves the dictionary before OverrideTarget runs, so only survivors
            // are retargeted.
            objLifes.Remove(lifeControl);

            if (TriggeredByDeath)
            {
                OverrideTarget();
            }
        }

        private void OverrideTarget()
        {
            // The zone hook is removed on first use while the death route stays active. With
            // TriggeredByDeath, a later death among newer spawns fires the retarget again.
            if (m_Zone)
            {
                m_Zone.Enter -= OverrideTarget;
            }

            // Target priority is the player, then the spawner's object, then m_NewTargetTR.
            if (newTargetIsPlayer)
            {
                foreach (var entry in objLifes)
                {
                    entry.Value.SetNewTarget(Player.CurrentObjectPlayerControl, true);
                }
            }
            else
            {
                if (m_NewTargetSpawner)
                {
                    foreach (var entry in objLifes)
                    {
                        entry.Value.SetNewTarget(m_NewTargetSpawner.Get().transform, true);
                    }
                }
                else if (m_NewTargetTR)
                {
                    foreach (var entry in objLifes)
                    {
                        entry.Value.SetNewTarget(m_NewTargetTR, true);
                    }
                }
            }

            RemoveAll();

            if(OnTriggered != null)
            {
                OnTriggered.Invoke();
            }
        }

        private void RemoveAll()
        {
            // Handlers are removed while iterating and Clear comes afterward, because changing the
            // dictionary inside foreach would throw.
            foreach (var entry in objLifes)
            {
                entry.Key.AfterDeath -= OnDeadAction;
            }

            objLifes.Clear();
        }
    }
}
