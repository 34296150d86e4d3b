/// <summary>
/// Test mode of the build. Off: the test-only grants (PlayerController's start pack) are not given.
/// </summary>
public static class MainTestPanel
{
    public static bool IsTestMode = false;
}
