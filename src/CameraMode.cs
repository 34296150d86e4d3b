/// <summary>
/// What CameraSwitcher's main camera follows. NONE is the mode before the first switch.
/// </summary>
public enum CameraMode
{
    NONE = 0,
    THIRD_PERSON = 1,
    CAR_MODE = 2,
}
