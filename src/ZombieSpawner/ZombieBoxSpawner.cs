/*
 * Places enemies from a keyed pool at random free spots inside a box around this object and
 * recycles them after death. Init must run before NextSpawn, because it builds the pool over the
 * factory's TryCreate and caches the factory's keys; Awake caches the transform used for spawn
 * positions. NextSpawn finds a free spot, takes an enemy for the given or a random key, warps it
 * there, restores its health and listens for its death. Three seconds after a death, Return pools
 * or destroys the enemy and raises ReturnEvent.
 */
using System;
using System.Collections.Generic;
using Pomoika;
using UnityEngine;
using UnityEngine.Serialization;
using Random = System.Random;
using ZombieSpawner;
using UnityEngine.AI;

namespace ZombieSpawner {
    /// <summary>
    /// Класс который спавнит и возвращает зомбяков
    /// </summary>
    public class ZombieBoxSpawner : MonoBehaviour {
        #region Variables
        public Action ReturnEvent;

        [SerializeField]
        private bool m_CompulsoryDestroyObjects;

        public List<GameObject> ActiveEnemies;

        [SerializeField]
        private Vector2 m_Size;
        private ObjectPoolByKeyWithActive<string, GameObject> m_Spawner;
        private string[] SpawnerKeys;

        private Transform m_Me;

        Collider[] arrayCLD = new Collider[20];

        private List<GameObject> ListToRemove = new List<GameObject>();
        #endregion

        public GameObject NextSpawn(string key = "") {
            int count;
            Vector3 position;

            int countCycles = 0;
            do
            {
                // Up to ten random spots are tried; if all are blocked, null is returned and
                // nothing is taken from the pool.
                if (countCycles >= 10)
                {
                    Debug.LogError("Max Iteration Exit");
                    return null;
                }

                // NextDouble gives a value in [0,1), so the offset lies in [-m_Size.x, m_Size.x)
                // and is halved below; with m_Size.x = 8 the spot lands within 4 units of the
                // centre, matching the gizmo cube of width 8.
                float xRandomPos = (float) MasterScript.rand.NextDouble() * 2 * m_Size.x - m_Size.x;
                float yRandomPos = (float) MasterScript.rand.NextDouble() * 2 * m_Size.y - m_Size.y;

                position = new Vector3(m_Me.position.x + xRandomPos/2, m_Me.position.y, m_Me.position.z + yRandomPos/2);

                // A hit on any non-trigger collider in the mask, inside a 0.6 by 4 by 0.6 box at
                // this object's height, rejects the spot.
                count = Physics.OverlapBoxNonAlloc(position, new Vector3(0.3f, 2, 0.3f), arrayCLD, Quaternion.identity, -65537,
                    QueryTriggerInteraction.Ignore);

                // A full buffer may hide further hits; the allocating query returns all of them,
                // and its array replaces the buffer for later calls.
                if (count >= arrayCLD.Length)
                {
                    arrayCLD = Physics.OverlapBox(position, new Vector3(0.3f, 2, 0.3f), Quaternion.identity, -65537, QueryTriggerInteraction.Ignore);
                    count = arrayCLD.Length;
                }
                countCycles++;
            } while (count > 0);

            if (string.IsNullOrEmpty(key))
                key = SpawnerKeys[MasterScript.rand.Next(0, SpawnerKeys.Length)];
            
            GameObject enemy;
            m_Spawner.Get(key, out enemy);

            enemy.transform.SetParent(transform);
            
            enemy.GetComponent<NavMeshAgent>().Warp(position);

            enemy.GetComponent<ILifeControl>().SetMaxHealth();
            // The handler unsubscribes itself on death, so a reused enemy never carries two
            // subscriptions.
            enemy.GetComponent<ILifeControl>().AfterDeath += ZombieBoxSpawner_AfterDeath;

            SpawnKey spawnKey = enemy.GetComponent<SpawnKey>();
            
            if (spawnKey != null) {
                spawnKey.Key = key;
            }
            
            return enemy;
        }

        private void ZombieBoxSpawner_AfterDeath(object sender, DeathArgs e) {
            GameObject obj = (sender as MonoBehaviour).gameObject;
            obj.GetComponent<ILifeControl>().AfterDeath -= ZombieBoxSpawner_AfterDeath;
             // Each death queues the enemy and schedules one Return three seconds later; Return
             // always takes the head of the queue, so enemies leave in the order they died.
             ListToRemove.Add(obj);
             Invoke("Return", 3);
        }

        void Return() {
            SpawnKey spawnKey = ListToRemove[0].gameObject.GetComponent<SpawnKey>();

            // An enemy is pooled only when a SpawnKey names its bucket and destruction is not
            // forced, and it is deactivated first. Either path raises ReturnEvent, which
            // ZombieMainSpawner uses to lower its count.
            if (spawnKey != null && !m_CompulsoryDestroyObjects)
            {
                ListToRemove[0].gameObject.SetActive(false);
                m_Spawner.Return(spawnKey.Key, ListToRemove[0]);
                ListToRemove.RemoveAt(0);
                ReturnEvent.Invoke();
            }
            else
            {
                var go = ListToRemove[0].gameObject;
                ListToRemove.RemoveAt(0);
                Destroy(go);
                ReturnEvent.Invoke();
            }
        }

        /// <summary>
        /// Возвращает всех активных Тупняков
        /// </summary>
        public Dictionary<string, List<GameObject>> GetActiveEnemies() {

            return m_Spawner.GetActiveElems();
        }
        /// <summary>
        /// вовращает всех активных тупняков не отсортированных
        /// </summary>
        public List<GameObject> GetActiveEnemiesNonOrdered() {
            var orded = m_Spawner.GetActiveElems();

            List<GameObject> returned = new List<GameObject>();

            foreach (var item in orded) {
                for (int i = 0; i < item.Value.Count; i++) {
                    returned.Add(item.Value[i]);
                }
            }

            // The flattened list also replaces the public ActiveEnemies field.
            ActiveEnemies = returned;
            return returned;
        }

        private void Awake() {
            m_Me = transform;
        }

        public void Init(IFactoryByKey<string, GameObject> factory) {
            m_Spawner = new ObjectPoolByKeyWithActive<string, GameObject>(factory.TryCreate, 10, new StringEqualityComparer());
            SpawnerKeys = factory.GetKeys();
        }

        void OnDrawGizmos() {
            Gizmos.DrawWireCube(transform.position, new Vector3(m_Size.x, 1, m_Size.y));
        }
    }
}
