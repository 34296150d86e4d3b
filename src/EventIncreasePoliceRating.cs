/// <summary>
/// Crimes seen by EventsHandlerPolice; the value is the crime points added to the police rating
/// (star thresholds 10, 50, 150, ...): a kill gives one star, a cop's kill two, a hit on a cop
/// half a star. None adds nothing.
/// </summary>
public enum EventIncreasePoliceRating
{
    None = 0,
    CopFire = 5,
    SimpleKill = 10,
    CopKill = 50,
}
