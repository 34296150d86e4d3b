/// <summary>
/// Tells which crash sound category an object belongs to.
/// </summary>
public interface ICrashSoundComponent
{
    CrashObjectType GetCrashObjectType();
}
