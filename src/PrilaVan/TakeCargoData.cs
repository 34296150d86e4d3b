/*
 * Message carrying a transform, passed to TakeCargo.Check, which reacts to its type alone.
 */
using UnityEngine;

namespace PrilaVan
{
    public class TakeCargoData : IData
    {
        private Transform m_Target;
        public TakeCargoData(Transform target)
        {
            m_Target = target;
        }
        public Transform Target()
        {
            return m_Target;
        }
    }
}
