/*
 * Invokes a UnityEvent once, on the first EmptyDeath raised by the ILifeEvents found on this
 * object or its children, inactive ones included.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PrilaVan
{
    public class KillEvent : MonoBehaviour
    {
        [SerializeField] private UnityEvent m_OnActivation;

        private ILifeEvents m_Events;

        private void Start()
        {
            m_Events = GetComponentInChildren<ILifeEvents>(true);
            InitEvents(true);
        }

        private void OnDestroy()
        {
            InitEvents(false);
        }

        /// <summary>
        /// The handler is always removed first, so repeated subscribing can't stack it. With state
        /// false this only unsubscribes. If no ILifeEvents was found, nothing is wired.
        /// </summary>
        private void InitEvents(bool state)
        {
            if (m_Events == null)
                return;

            m_Events.EmptyDeath -= OnDeath;

            if (state)
                m_Events.EmptyDeath += OnDeath;
        }

        private void OnDeath()
        {
            // Unsubscribing before invoking makes the activation fire at most once, and the later
            // removal in OnDestroy is harmless.
            InitEvents(false);
            m_OnActivation.Invoke();
        }
    }
}
