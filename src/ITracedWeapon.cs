/// <summary>
/// A weapon whose throw TracerController draws as an arc.
/// </summary>
public interface ITracedWeapon
{
    TraceArgs GetTraceArgs();
}
