/// <summary>
/// Screen aspect ratio class; AR0 is not yet measured.
/// </summary>
public enum PlatformAR
{
    AR0,
    AR16_9,
    AR4_3,
}
