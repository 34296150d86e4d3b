using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Payload passed to waypoint Check with a position to test (the player's, a car's). Set
    /// overwrites it and returns the same instance, so one object serves every check.
    /// </summary>
    public class DestinationData : IData
    {
        private Vector3 m_Position;

        public DestinationData()
        {
        }

        public DestinationData(Vector3 position)
        {
            m_Position = position;
        }

        public DestinationData Set(Vector3 position)
        {
            m_Position = position;
            return this;
        }

        public Vector3 Position()
        {
            return m_Position;
        }
    }
}
