/// <summary>
/// Values of ActiveEventArgs.Status.
/// </summary>
public static class ActiveStatus
{
    public const int ENABLE = 1;
}
