/// <summary>
/// Voice of a speaking character; None is a voice not chosen yet.
/// </summary>
public enum SimsTalkType
{
    None,
    Grandma,
}
