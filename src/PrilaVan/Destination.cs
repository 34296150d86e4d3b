using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Waypoint at its own transform: completes when a DestinationData position lies within
    /// m_Radius of it (the distance is measured in 3D).
    /// </summary>
    public class Destination : SimpleWaypoint
    {
        [SerializeField] private float m_Radius = 5f;

        private Transform m_Me;

        private void Awake()
        {
            m_Me = transform;
            InitConditions();
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }

            DestinationData destination = data as DestinationData;
            if (destination == null)
                return;

            if (Condition() && (destination.Position() - m_Me.position).sqrMagnitude <= m_Radius * m_Radius)
                Acivate();
        }

        public override Transform Target()
        {
            return m_Me;
        }
    }
}
