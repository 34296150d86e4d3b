namespace UserMessages
{
    /// <summary>
    /// What the player gives for an offer: watching an ad, or writing a review.
    /// </summary>
    public enum ShowTypeOffer
    {
        Ad,
        Review,
    }
}
