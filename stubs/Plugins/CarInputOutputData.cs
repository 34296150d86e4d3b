// The game's data for its vehicle controllers (third-party assets, stood in for by GtaStyleCarController and RMCRealisticMotorcycleController here). Declared beside the stand-ins, which take and report it.

/// <summary>
/// Inputs given to a vehicle controller and the state it reports. Speed is in km/h.
/// </summary>
public struct CarInputOutputData
{
    public float gasInput;
    public float steerInput;
    public float brakeInput;
    public bool reverseGear;
    public bool repairNow;
    public bool canControl;
    public float speed;
}
