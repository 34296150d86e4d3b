/// <summary>
/// Category of an object a vehicle crashes into, which picks the crash sound.
/// </summary>
public enum CrashObjectType
{
}
