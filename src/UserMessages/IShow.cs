namespace UserMessages
{
    /// <summary>
    /// Shows the message of a type; false when nothing was shown.
    /// </summary>
    public interface IShow
    {
        bool Show(TypeUserMessage TypeMessage);
    }
}
