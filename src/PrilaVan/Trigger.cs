/*
 * Waypoint task whose Check needs no data. It fails on FailedCondition, otherwise activates as
 * soon as Condition holds, and reports its own transform, cached in Awake, as the target.
 */
using UnityEngine;

namespace PrilaVan
{
    public class Trigger : SimpleWaypoint
    {
        Transform m_Me;

        private void Awake()
        {
            m_Me = transform;
            InitConditions();
        }

        public override void Check(IData data = null)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }
            if (Condition())
            {
                Acivate();
            }
        }

        public override Transform Target()
        {
            return m_Me;
        }
    }
}
