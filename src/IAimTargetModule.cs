/// <summary>
/// One view of the aim target (crosshair, health bar) run by ControllerTargetInfo: Set with a new
/// target, Update each frame while it stays a target, Delete when it is lost.
/// </summary>
public interface IAimTargetModule
{
    void Set(TargetInfo info);

    void Update();

    void Delete();
}
