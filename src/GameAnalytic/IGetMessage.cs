namespace GameAnalytic
{
    /// <summary>
    /// A part of an analytics message: its text, emptied after reading when clear is set.
    /// </summary>
    public interface IGetMessage
    {
        string ToString(bool clear);
    }
}
