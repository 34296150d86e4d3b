namespace UserMessages
{
    /// <summary>
    /// How a user message was closed: by one of its buttons, by an unknown button id (Error), or
    /// without an answer because it was hidden or replaced (Abandoned).
    /// </summary>
    public enum TypeButton
    {
        Cancel,
        Accept,
        Exit,
        Error,
        Abandoned,
    }
}
