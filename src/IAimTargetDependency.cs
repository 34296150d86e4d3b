/// <summary>
/// Something that is told what the player aims at (GetTarget hands its finds on to it).
/// </summary>
public interface IAimTargetDependency : ITargetDependency<TargetInfo>
{
}
