/*
 * Turns spawned police NPCs into defenders against zombie spawner enemies. Start takes each cop's
 * CharacterInfo from its spawner. It gives the cop the weapon Kind, adds the scenario-fight and
 * fighting-state flags, keeps the cop idle in place, and turns off the fight distance check. On
 * each m_Timer tick, Update fetches each spawner's active enemies and sets every cop of that group
 * to target the nearest one.
 */
using System.Collections.Generic;
using ZombieSpawner;
using UnityEngine;
using PrilaVan;

namespace Tutorial
{
    /// <summary>
    /// Pairs a cop's spawner with the CharacterInfo that Start fills in from the spawned object.
    /// </summary>
    [System.Serializable]
    public class SpawnerAndAI
    {
        public PrilaVan.IObjectForWaypoint m_CopsSpawners;
        public CharacterInfo m_Cops;
    }

    [System.Serializable]
    public class SpawnToCop
    {
        public ZombieBoxSpawner ZBS;
        public SpawnerAndAI[] m_SCops;
    }

    public class SpawnCopsDefence : MonoBehaviour
    {
        [SerializeField]
        private SpawnToCop[] STP;
        [SerializeField]
        private WeaponsKinds Kind = WeaponsKinds.G_17;

        /// <summary>
        /// Paces retargeting in Update.
        /// </summary>
        private MasterTimer m_Timer = new MasterTimer(0.1f, 0.1f, 1f);

        private void Start()
        {
            // Создаем полицейских на основе скриптов спавнов
            for(int i = 0; i < STP.Length; i++)
            {
                SpawnerAndAI[] stp = STP[i].m_SCops;

                for (int j = 0; j < stp.Length; j++)
                {
                    // Entries without a spawner are skipped here. The loop below still reads
                    // m_Cops for every entry, so such entries need m_Cops already set.
                    if(stp[j].m_CopsSpawners != null)
                    {
                        stp[j].m_Cops = stp[j].m_CopsSpawners.Get().GetComponent<CharacterInfo>();
                        var ai = stp[j].m_Cops.NPC_AI;
                        CharacterHelper.GiveCharacterWeapon(stp[j].m_Cops.Inventory, Kind, false);
                        // Dictionary.Add throws if the key is already present, so this expects AIs
                        // that do not yet have these entries.
                        ai.dict_FightTasks.Add(AI_NPC_FightScenario.ScenarioFight, true);
                        ai.dict_States.Add(AI_NPC_States.FightingState, true);
                        ai.SetMovableIdle(true);
                    }
                }
            }

            for (int i = 0; i < STP.Length; i++)
            {
                SpawnerAndAI[] stp = STP[i].m_SCops;

                for (int j = 0; j < stp.Length; j++)
                {
                    stp[j].m_Cops.NPC_AI.fightHandler.SetCheckDistance(false);
                }
            }
        }

        void CopChooseWhoShoot(NPC_HumanAI_Controller ctrl, List<GameObject> enemies)
        {
            // Removes null or destroyed entries from the given list in place, so later cops of the
            // same group see the pruned list.
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                if (enemies[i] == null)
                    enemies.RemoveAt(i);
            }

            // Picks the enemy with the smallest squared distance. For example, enemies 3 and 5
            // units away give 9 and 25, so the one at 3 is chosen. On ties the earlier enemy is
            // kept. With no enemies left, the target is cleared.
            if (enemies.Count > 0)
            {
                Transform targetTF = enemies[0].transform;
                Vector3 thisPosition = ctrl.transform.position;
                float mindist = Vector3.SqrMagnitude(thisPosition - targetTF.position);
                for (int i = 1; i < enemies.Count; i++)
                {
                    Transform _targetTF = enemies[i].transform;
                    float dist = Vector3.SqrMagnitude(thisPosition - _targetTF.position);
                    if(dist < mindist )
                    {
                        mindist = dist;
                        targetTF = _targetTF;
                    }
                }
                ctrl.FightTarget = targetTF;              
            }
            else
            {
                ctrl.FightTarget = null;
            }
        }

        private void Update()
        {
            if (m_Timer != null && m_Timer.ImprovedTick())
            {
                for (int i = 0; i < STP.Length; i++)
                {
                    // One enemy list is fetched per group and shared by all of that group's cops.
                    List<GameObject> enemies = STP[i].ZBS.GetActiveEnemiesNonOrdered();
                    for(int j = 0; j < STP[i].m_SCops.Length; j++)
                    {
                        CopChooseWhoShoot(STP[i].m_SCops[j].m_Cops.NPC_AI, enemies);
                    }
                }
            }
        }
    }
}
