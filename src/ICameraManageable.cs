using UnityEngine;

/// <summary>
/// A camera that CameraSwitcher keeps by ID and turns on and off. Pivot is the point the camera
/// turns about.
/// </summary>
public interface ICameraManageable
{
    Camera Camera { get; }
    int ID { get; }
    Transform Pivot { get; }
    void TurnOn();
    void TurnOff();
}
