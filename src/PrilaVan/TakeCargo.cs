/*
 * Waypoint task that activates on any TakeCargoData once Condition holds. The transform in the
 * data is not compared with m_Target, which is only reported through Target().
 */
using UnityEngine;
using Events = UnityEngine.Events;
namespace PrilaVan
{
    public class TakeCargo : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;

        private void Awake()
        {
            InitConditions();
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }
            TakeCargoData tcargo = data as TakeCargoData;
            // Other data types are ignored, but only after FailedCondition has had its chance to
            // fail the task.
            if (tcargo == null)
                return;

            if (Condition())
                Acivate();
        }

        public override Transform Target()
        {
            return m_Target;
        }
    }
}
