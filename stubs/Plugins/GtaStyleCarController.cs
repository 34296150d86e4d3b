// Stand-in for the third-party car controller asset GtaStyleCarController; not its code: the car is moved by the input it is given (see InputDrivenVehicle).
/// <summary>
/// A car: it drives only with the engine running, and counts as ridden while the engine runs.
/// </summary>
public class GtaStyleCarController : InputDrivenVehicle
{
    public bool EngineRunning = true;
    /// <summary>Kept for the callers; nothing is deformed here.</summary>
    public bool useDamage = true;
    /// <summary>Kept for the callers (the asset's own steering angle); the input steers either way.</summary>
    public bool DontTouchCurSteerAngle;
    /// <summary>m/s² at full brake.</summary>
    public float accelarationBrake = 12f;

    protected override bool Drivable { get { return EngineRunning; } }
    protected override float BrakeDeceleration { get { return accelarationBrake; } }

    public void StopCar()
    {
        ResetInput();
        Stop();
    }

    public override bool IsCarRiding()
    {
        return EngineRunning;
    }
}
