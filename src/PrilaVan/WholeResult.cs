namespace PrilaVan
{
    /// <summary>
    /// Outcome of a whole mission or of its last sub-mission; None while none is known.
    /// </summary>
    public enum WholeResult
    {
        None,
        Success,
        Fail,
        Cancel
    }
}
