/// <summary>
/// Cameras by the ID they register with at CameraSwitcher; FreeLookCam, the main camera, has ID 1.
/// </summary>
public enum CameraType
{
    Main = 1,
    CutScene = 2,
}
