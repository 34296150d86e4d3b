// Stand-in for the ad service's show result (outside code); not the real ad SDK.
public enum AdStateResult
{
    None,
    Finish,
    Skip,
    Error
}
