/// <summary>
/// Seating of a car: riders are placed in it by CarPassengers.
/// </summary>
public sealed class CarDetails : GroundVehDetails
{
    protected override void Awake()
    {
        base.Awake();

        interfacePass = new CarPassengers();
    }
}
