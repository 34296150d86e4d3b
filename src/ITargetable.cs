/// <summary>
/// Something the aim can pick as a target.
/// </summary>
public interface ITargetable
{
    TargetableOptions TargetOptions { get; }
}
