/// <summary>
/// Places a rider in a vehicle and takes it out again, the way the vehicle kind needs.
/// </summary>
public interface IPassengersLand
{
    void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber);

    void PassengersOut(CharacterInfo pass, VehicleInfo veh);
}
