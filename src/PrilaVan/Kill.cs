/*
 * Waypoint task that activates once its target's ILife reports Lived as false. Conditions are set
 * up in Awake and the ILife lookup happens in Start. A SetTarget call after Start changes Target()
 * but not the ILife being watched.
 */
using UnityEngine;

namespace PrilaVan
{
    public class Kill : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;
        protected ILife m_Lifer;

        private void Awake()
        {
            InitConditions();
        }

        private void Start()
        {
            InitTarget();

        }

        /// <summary>
        /// Virtual so a subclass can choose the target first. KillWithSpawner sets it from its
        /// spawner and then calls this.
        /// </summary>
        protected virtual void InitTarget()
        {
            m_Lifer = m_Target.GetComponent<ILife>();
        }

        public override void SetTarget(Transform target)
        {
            m_Target = target;
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }
            if (Condition() && !m_Lifer.Lived)
                Acivate();
        }

        public override Transform Target()
        {
            return m_Target;
        }
    }
}
