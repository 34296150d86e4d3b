namespace PrilaVan
{
    /// <summary>
    /// State of an ATM: it can pay out, it is waiting for its timer, or it is off.
    /// </summary>
    public enum ATMState
    {
        Unavailable,
        Available,
        Expectation,
    }
}
