/// <summary>
/// Layout of UIMessageForUser: text alone, or text with an icon.
/// </summary>
public enum TypeMessageForUser
{
    Message,
    MessageWithIcon,
}
