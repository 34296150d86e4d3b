/// <summary>
/// Marks a vehicle part that seats passengers (VehicleDetails).
/// </summary>
public interface IPassengers
{
}
