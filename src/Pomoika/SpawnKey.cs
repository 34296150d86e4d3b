/*
 * Stores a string key on a game object through a plain get/set property that does no checks.
 */
using UnityEngine;

namespace Pomoika
{
    public class SpawnKey : MonoBehaviour
    {
        private string m_Key;

        public string Key
        {
            get
            {
                return m_Key;
            }
            set
            {
                m_Key = value;
            }
        }
    }
}
