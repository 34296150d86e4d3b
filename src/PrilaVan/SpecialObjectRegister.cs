/*
 * At Start, registers a GameObject in SpecialObjectsStorage under m_RegisterName. That is this
 * object, or with m_OnSpawner set, the object returned by a SpawnerForWaypoint on it. The name
 * also goes to the serialized external registration and, for spawners, to the first
 * IExternalSpecialObjectRegistration in children.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SpecialObjectRegister : MonoBehaviour
    {
        [SerializeField]
        private string m_RegisterName;
        [SerializeField]
        private bool m_OnSpawner;
        [SerializeField]
        private IExternalSpecialObjectRegistration m_ExternalRegistration;
        private void Start()
        {
            if(!m_OnSpawner)
            {
                Registration(gameObject);
            }
            else
            {
                var spawner = GetComponent<SpawnerForWaypoint>();
                if(spawner != null)
                {
                    Registration(spawner.Get());
                }
            }
        }

        private void Registration(GameObject go)
        {
            SpecialObjectsStorage.RegisterObject(m_RegisterName, go);

            if (m_ExternalRegistration != null)
            {
                m_ExternalRegistration.SetID(m_RegisterName);
            }

            if (m_OnSpawner)
            {
                var comp = GetComponentInChildren<IExternalSpecialObjectRegistration>();
                if(comp != null)
                {
                    comp.SetID(m_RegisterName);
                }
            }
        }

        /// <summary>
        /// Takes effect only if called before Start registers the object.
        /// </summary>
        public void OverrideName(string n)
        {
            m_RegisterName = n;
        }
    }
}
