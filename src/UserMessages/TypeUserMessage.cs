namespace UserMessages
{
    /// <summary>
    /// The kind of user message; each kind has its own panel in ManagerUserMessages.
    /// </summary>
    public enum TypeUserMessage
    {
        Dialog,
        Hint,
        Offer,
        TopDialog,
    }
}
