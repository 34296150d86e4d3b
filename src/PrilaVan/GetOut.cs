/*
 * Waypoint task that activates when a GetOutData report names the expected vehicle, or any vehicle
 * when no target is set. FailedCondition is tested before the data type, so any Check call can
 * fail the task.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GetOut : SimpleWaypoint
    {
        [SerializeField] private VehicleInfo m_Target;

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

            GetOutData getOut = data as GetOutData;
            if (getOut == null)
                return;

            if (Condition())
            {
                // With m_Target set, only that exact car counts. With m_Target null, any non-null
                // car counts, so a report without a car never activates.
                if ((m_Target != null && getOut.Car() == m_Target) || (m_Target == null && getOut.Car() != null))
                    Acivate();
            }
        }

        public override Transform Target()
        {
            if (m_Target != null)
                return m_Target.transform;

            return null;
        }

        public override void SetTarget(Transform target)
        {
            // target must be non-null. A transform without VehicleInfo leaves the current target
            // unchanged.
            VehicleInfo car = target.GetComponent<VehicleInfo>();
            if (car != null)
                SetTarget(car);
        }

        public void SetTarget(VehicleInfo car)
        {
            m_Target = car;
        }
    }
}
