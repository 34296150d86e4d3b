namespace UserMessages
{
    /// <summary>
    /// An offer as ControllerOfferEvents uses it: what it gives, how and where it shows, whether it
    /// may show now, and the show itself.
    /// </summary>
    public interface IOffer
    {
        TypeOffer Type { get; }
        ShowTypeOffer ShowType { get; }
        TypeUserMessage MessageType { get; }
        bool CanShow { get; }
        string Event { get; }
        string Description { get; }
        bool Show(bool force = false);
    }
}
