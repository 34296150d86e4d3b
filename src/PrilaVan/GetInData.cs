namespace PrilaVan
{
    /// <summary>
    /// Payload passed to waypoint Check when a character gets into a vehicle; carries that car.
    /// </summary>
    public class GetInData : IData
    {
        private VehicleInfo m_Car;
        public GetInData(VehicleInfo car)
        {
            m_Car = car;
        }
        public VehicleInfo Car()
        {
            return m_Car;
        }
    }
}
