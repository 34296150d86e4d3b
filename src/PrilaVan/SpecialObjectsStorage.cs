/*
 * Maps names to GameObjects in a singleton. The static methods return null or an empty array when
 * Can is false, without touching the instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class SpecialObjectsStorage : MonoSingleton<SpecialObjectsStorage>
    {
        private Dictionary<string, GameObject> m_ObjectsArray = new Dictionary<string, GameObject>();

        public static void RegisterObject(string name, GameObject go)
        {
            if (Can)
            {
                // Dictionary.Add throws when the name is already registered.
                m_I.m_ObjectsArray.Add(name, go);
            }
        }

        public static GameObject GetObject(string name)
        {
            return Can ? m_I.Public_GetObject(name) : null;
        }

        public GameObject Public_GetObject(string name)
        {
            GameObject returned = null;
            m_ObjectsArray.TryGetValue(name, out returned);
            return returned;
        }

        public static GameObject[] GetObjectsByStartPartOfKey(string startPartName)
        {
            return Can ? m_I.Public_GetObjectsByStartPartOfKey(startPartName) : new GameObject[0];
        }

        /// <summary>
        /// Collects every entry whose key starts with the prefix, in dictionary enumeration order.
        /// For keys gate1, gate2 and tower, the prefix gate yields two objects.
        /// </summary>
        public GameObject[] Public_GetObjectsByStartPartOfKey(string startPartName)
        {
            List<GameObject> returned = new List<GameObject>();
            foreach(var item in m_ObjectsArray)
            {
                if (item.Key.StartsWith(startPartName)) {
                    returned.Add(item.Value);
                }
            }
            return returned.ToArray();
        }
    }
}
