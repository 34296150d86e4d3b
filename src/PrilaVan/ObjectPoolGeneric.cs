/*
 * Spawns and despawns MonoBehaviour components by switching their GameObjects on and off. Spawn
 * reuses an inactive item when one exists, taking the first or a random one as asked. Otherwise it
 * instantiates a random prefab from the list set through the constructor or Init. Each spawned
 * item moves to the active list, and Despawn moves it back to the inactive list and deactivates
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class ObjectPoolGeneric<T> : MonoBehaviour where T : MonoBehaviour
    {
        private List<GameObject> m_Prefabs;
        private List<T> m_Active;
        private List<T> m_Deactive;

        public ObjectPoolGeneric(List<GameObject> prefabs = null, int cap = 5)
        {
            m_Active = new List<T>(cap);
            m_Deactive = new List<T>(cap);
            m_Prefabs = prefabs;
        }

        public void Init(List<GameObject> prefabs)
        {
            m_Prefabs = prefabs;
            CheckPrefabs();
        }

        /// <summary>
        /// Logs an error and returns true when no prefab list is set, and callers treat true as a
        /// reason to stop.
        /// </summary>
        private bool CheckPrefabs()
        {
            if (m_Prefabs == null)
            {
                Debug.LogError($"Инициализируйте префабы в {GetType()}");
                return true;
            }
            return false;
        }

        public T Spawn(bool random)
        {
            if(CheckPrefabs()) return null;

            T item;
            // The loop body always returns, so it runs at most once and only when an inactive item
            // exists. Here i equals the inactive count, which bounds the random pick.
            for (int i = m_Deactive.Count; i > 0; i--)
            {
                int index = random ? MasterScript.rand.Next(0, i) : 0;
                item = m_Deactive[index];
                m_Active.Add(item);
                m_Deactive.RemoveAt(index);
                item.gameObject.SetActive(true);
                return item;
            }

            if (m_Prefabs.Count == 0)
            {
                Debug.LogError("Количество элементов в префабе равен нулю");
                return null;
            }

            // New instances are placed at the origin with no rotation, and the prefab is chosen at
            // random even when random is false.
            GameObject gb = Instantiate(m_Prefabs[MasterScript.rand.Next(0, m_Prefabs.Count)], Vector3.zero, Quaternion.identity);
            item = gb.GetComponent<T>();
            m_Active.Add(item);

            return item;
        }

        public int ActiveCount { get { return m_Active.Count; } }
        public int DeactiveCount { get { return m_Deactive.Count; } }

        public T Index(int index)
        {
            // An out-of-range index gives null rather than throwing.
            if (index < 0 || index >= m_Active.Count) return null;
            return m_Active[index];
        }

        public void Despawn(T item)
        {
            // The item leaves the active list first, so even a null or destroyed item is dropped
            // from it. Only live items go to the inactive list.
            m_Active.Remove(item);
            if (item != null && item.gameObject != null)
            {
                m_Deactive.Add(item);
                item.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError(GetType() + $" error: Despawn null object. WTF!");
            }
        }

        public void DespawnAll()
        {
            // Walks backward because Despawn removes each item from m_Active.
            for (int i = m_Active.Count - 1; i >= 0; i--)
            {
                Despawn(m_Active[i]);
            }
        }
    }
}
