using UnityEngine;

/// <summary>
/// The camera cutscenes are shot with, registered with the CameraSwitcher under CameraType.CutScene,
/// where CameraUtillity.GetCutSceneCamera finds it. It is on only while the switcher turns it on.
/// </summary>
public class CutSceneCamera : AbstractCamera
{
    [SerializeField]
    private Camera m_Camera;

    public override Camera Camera { get { return m_Camera; } }

    public override int ID { get { return (int)CameraType.CutScene; } }

    public override Transform Pivot { get { return transform; } }

    public override void Active(bool state)
    {
        m_Camera.enabled = state;
    }
}
