/*
 * Message carrying the vehicle involved. GetOut.Check compares it with its target to decide
 * activation.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GetOutData : IData
    {
        private VehicleInfo m_Car;
        public GetOutData(VehicleInfo car)
        {
            m_Car = car;
        }
        public VehicleInfo Car()
        {
            return m_Car;
        }
    }
}
