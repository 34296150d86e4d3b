/// <summary>
/// Sprite of a dialog's cancel button: the dialog's default one, or its green or red one.
/// </summary>
public enum TypeSpriteButton
{
    Default,
    Green,
    Red,
}
