/*
 * Builds GameObjects from prefabs chosen by string key. Awake copies the serialized key and prefab
 * pairs into a dictionary. Create instantiates a copy of the prefab for a key, or returns null for
 * an unknown key or an empty slot. TryCreate reports which of these happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZombieSpawner
{
    [Serializable]
    public class PrefabGroup
    {
        public string Key;
        public GameObject Object;
    }

    internal class SpawnerFactory : MonoBehaviour, IFactoryByKey<string, GameObject>
    {
        [SerializeField]
        private PrefabGroup[] m_Prefabs;

        private Dictionary<string, GameObject> m_Objects;

        private void Awake()
        {
            m_Objects = new Dictionary<string, GameObject>();

            for (int i = 0; i < m_Prefabs.Length; i++)
            {
                // Dictionary.Add throws on a duplicate or null key, so every Key in m_Prefabs must
                // be distinct and set.
                m_Objects.Add(m_Prefabs[i].Key, m_Prefabs[i].Object);
            }
        }

        public GameObject Create(string id)
        {
            if (!m_Objects.TryGetValue(id, out GameObject _prefab) || _prefab == null)
                return null;

            var go = Instantiate(_prefab.gameObject);

            return go;
        }

        public bool TryCreate(string id, out GameObject elem)
        {
            elem = Create(id);
            return elem == null ? false : true;
        }

        public string[] GetKeys()
        {
            // Keys are read from the serialized array rather than the dictionary, in inspector
            // order.
            string[] keys = new string[m_Prefabs.Length];
            for (int i = 0; i < m_Prefabs.Length; i++)
            {
                keys[i] = m_Prefabs[i].Key;
            }
            return keys;
        }
    }
}
