/*
 * Waypoint task that activates when every ILife under a root transform has Lived false. The root
 * is m_Target or, when that is null, this object. The components are gathered in Start from the
 * whole hierarchy, inactive objects included, so ones added later are not tracked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class MassiveKill : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;
        private List<ILife> m_Lifers;

        private void Awake()
        {
            InitConditions();
        }

        private void Start()
        {
            InitTarget();
        }

        protected virtual void InitTarget()
        {
            Transform target = m_Target == null ? transform : m_Target;
            if (m_Lifers == null)
            {
                // childCount is only an initial capacity. GetComponentsInChildren also searches
                // the root itself and deeper descendants.
                m_Lifers = new List<ILife>(target.childCount);
            }

            target.GetComponentsInChildren(true, m_Lifers);
        }

        public override void SetTarget(Transform target)
        {
            m_Target = target;
        }

        public override Transform Target()
        {
            return m_Target;
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }
            if (Condition())
            {
                bool state = true;
                // state starts true and stays true only while every entry is dead; && stops
                // reading Lived after the first living one. Example: three lifers with one alive
                // gives false. An empty list leaves state true, so a root with no ILife activates
                // as soon as Condition holds.
                for (int i = m_Lifers.Count-1; i >= 0; i--)
                    state = state && !m_Lifers[i].Lived;

                if (state)
                    Acivate();
            }
        }
    }
}
