/// <summary>
/// Steps of getting into a vehicle: None (off), Detect (scanning for a vehicle), SeatProcess
/// (walking to the entrance), Seat (seated), StandUpProcess (getting off a motorcycle).
/// </summary>
public enum GetVehicleMode
{
    None,
    Detect,
    SeatProcess,
    Seat,
    StandUpProcess,
}
