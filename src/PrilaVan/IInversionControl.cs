namespace PrilaVan
{
    /// <summary>
    /// An outside owner that drives a T (its start, restart and release) instead of T driving
    /// itself.
    /// </summary>
    public interface IInversionControl<T>
    {
    }
}
