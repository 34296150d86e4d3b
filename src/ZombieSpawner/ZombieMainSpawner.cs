/*
 * Spawns enemies on a timer through a set of box spawners while keeping counts under limits. Start
 * gets the factory from this object, hands it to each box spawner and subscribes to their
 * ReturnEvent, so ZombieCount drops when an enemy is pooled or destroyed. While not stopped, each
 * MasterTimer tick in Update allows up to m_PackcountSpawn spawns, each through a randomly chosen
 * box spawner. With m_useIterCount on, keys and health follow m_spawnInfo in order; otherwise the
 * box spawner picks a random key and CurrentHP and MaxHp are applied.
 */
using System;
using System.Collections.Generic;
using Pomoika;
using UnityEngine;
using ZombieSpawner;

namespace ZombieSpawner
{
    public class ZombieMainSpawner : MonoBehaviour
    {
        private int ZombieCount;
        [Tooltip("Set timer < 0 to spawn by event")]
        [SerializeField]
        private float m_TimerBetweenSpawn;
        private MasterTimer m_MtTimer;
        [SerializeField]
        private ZombieBoxSpawner[] m_Spawners;
        [SerializeField]
        private int MaxZombieCount = 100;
        [SerializeField]
        private float timeDelayBeforeSpawn = 5;
        [SerializeField]
        private int m_PackcountSpawn = 1;
        [SerializeField]
        private bool useFixedCount = true;
        [SerializeField]
        private int FixedCount = 10;
        [SerializeField]
        private bool stop;
        [SerializeField]
        private float CurrentHP = 40;
        [SerializeField]
        private float MaxHp = 40;
        public event Action<GameObject> THISISSPAAAAAAAAWN;

        #region Zombie Spawn Info
        [Header("Non-random spawning:")][SerializeField]
        private bool m_useIterCount; 
        [SerializeField]
        private SpawnInfo[] m_spawnInfo;
        #endregion

        #region NonRandReferences
        int countSpwnedOneType;
        int curRefId;
        bool secondPass;
        #endregion

        #region debugging
        private List<GameObject> Enemies = new List<GameObject>();

        #endregion

        void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor; it collects
            // box spawners from the children, inactive ones included.
            m_Spawners = GetComponentsInChildren<ZombieBoxSpawner>(true);
        }

        public bool Stop { get { return stop; } set { stop = value; } }

        public List<GameObject> GetEnemies { get { return Enemies; } }

        public ZombieBoxSpawner[] GetSpawners()
        {
            return m_Spawners;
        }

        void Start()
        {

            IFactoryByKey<string, GameObject> factory = GetComponent<IFactoryByKey<string, GameObject>>();

            m_MtTimer = new MasterTimer(timeDelayBeforeSpawn, m_TimerBetweenSpawn, 1f);
            for (int i = 0; i < m_Spawners.Length; i++)
            {
                m_Spawners[i].Init(factory);
                m_Spawners[i].ReturnEvent += DecreaseZombie;
            }
        }

        private void IncreseZombie()
        {
            ZombieCount++;
        }

        private void DecreaseZombie()
        {
            ZombieCount--;
        }

        private GameObject NextSpawn()
        {
            HpInfo hpInfo = new HpInfo(CurrentHP, MaxHp);
            // When iteration spawning is off, hpInfo keeps the configured CurrentHP/MaxHp and is
            // passed to OverrideLifeControl.
            GameObject spawned = m_Spawners[MasterScript.rand.Next(m_Spawners.Length)].NextSpawn(m_useIterCount ? GetNextKey(out hpInfo) : null);
            // Null means the chosen box spawner found no free spot within its tries; the attempt
            // is then skipped and not counted.
            if (spawned != null)
            {
                OverrideLifeControl.Set(spawned, new LifeControlInfo(true, hpInfo.curHP, hpInfo.maxHp, false, 0f, 0f));
                spawned.SetActive(true);
            }
            return spawned;
        }

        void Update()
        {
            if (stop) return;

            if (m_MtTimer.ImprovedTick())
            {
                for (int i = 0; i < m_PackcountSpawn; i++)
                {
                    // Enemies is only added to in this class, so with useFixedCount on it caps
                    // total successful spawns at FixedCount, unless other code shrinks the list
                    // through GetEnemies. ZombieCount falls on ReturnEvent, so MaxZombieCount caps
                    // how many enemies are out at once. With FixedCount 10 and MaxZombieCount 100,
                    // at most 10 spawns happen.
                    if ((useFixedCount && Enemies.Count < FixedCount) || !useFixedCount)
                    {
                        if (ZombieCount < MaxZombieCount)
                        {
                            GameObject spawned = NextSpawn();
                            if (spawned != null)
                            {
                                Enemies.Add(spawned);
                                IncreseZombie();
                                THISISSPAAAAAAAAWN?.Invoke(spawned);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One step of the fixed spawn order: iterCount consecutive spawns use key and hp.
        /// </summary>
        [System.Serializable]
        class SpawnInfo
        {
            public string key;
            public HpInfo hp;
            public int iterCount = 1;
        }

        [Serializable]
        private struct HpInfo
        {
            public HpInfo(float newCurHP, float newMaxHP)
            {
                curHP = newCurHP;
                maxHp = newMaxHP;
            }

            public float curHP;
            public float maxHp;
        }

        /// <summary>
        /// Returns the entries in m_spawnInfo order, each iterCount times in a row, then wraps to
        /// the start; curRefId and countSpwnedOneType carry the position between calls. With A
        /// (iterCount 2) and B (iterCount 1), successive calls give A, A, B, A, A, B.
        /// </summary>
        private string GetNextKey(out HpInfo hp)
        {
            if (m_spawnInfo.Length == 0)
            {
                hp = new HpInfo(50, 50);
                return string.Empty;
            }

            secondPass = false;
            while (true)
            {
                if (curRefId < m_spawnInfo.Length)
                {
                    if (countSpwnedOneType < m_spawnInfo[curRefId].iterCount)
                    {
                        string chosenOne = m_spawnInfo[curRefId].key;
                        countSpwnedOneType++;
                        secondPass = false;
                        hp = m_spawnInfo[curRefId].hp;
                        return chosenOne;
                    }
                    countSpwnedOneType = 0;
                    curRefId++;
                    continue;
                }

                curRefId = 0;
                // secondPass ends the search after a second wrap with nothing returned, which
                // happens when no entry has a positive iterCount, so the loop cannot spin forever.
                if (!secondPass)
                    secondPass = true;
                else
                    break;
            }
            // An empty key, also returned for an empty m_spawnInfo, makes
            // ZombieBoxSpawner.NextSpawn choose a random key; health falls back to 50 of 50.
            hp = new HpInfo(50, 50);
            return string.Empty;
        }

    }
}
