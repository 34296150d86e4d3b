/// <summary>
/// Anything that can be alive or dead.
/// </summary>
public interface ILife
{
    bool Lived { get; }
}
