/// <summary>
/// FreeLookCam steering: HANDLE turns by the touch pad, AUTO_CAR follows the car's heading.
/// </summary>
public enum CameraState
{
    HANDLE = 0,
    AUTO_CAR = 1,
}
