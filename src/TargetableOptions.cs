/// <summary>
/// Whether the aim may pick an object, and whether its health bar is shown then.
/// </summary>
public enum TargetableOptions
{
    TargetableWithHPBar,
    NonTargetable
}
