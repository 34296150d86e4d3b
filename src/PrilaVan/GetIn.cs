using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Completes when a character gets into the target car, or into any car when none is set.
    /// Subclasses find their target in OnAwake, which runs after the conditions are set up.
    /// </summary>
    public class GetIn : SimpleWaypoint
    {
        [SerializeField] private VehicleInfo m_Target;

        private void Awake()
        {
            InitConditions();
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        public override void Check(IData data)
        {
            // As in GetOut, the failure condition is checked before the payload type.
            if (FailedCondition())
            {
                Failed();
                return;
            }

            GetInData getIn = data as GetInData;
            if (getIn == null)
                return;

            if (Condition())
            {
                if ((m_Target != null && getIn.Car() == m_Target) || (m_Target == null && getIn.Car() != null))
                    Acivate();
            }
        }

        public override Transform Target()
        {
            if (m_Target != null)
                return m_Target.transform;

            return null;
        }

        /// <summary>
        /// A transform without VehicleInfo leaves the current target unchanged.
        /// </summary>
        public override void SetTarget(Transform target)
        {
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
