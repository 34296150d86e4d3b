using System;

/// <summary>
/// Settings of ThirdPersonCharacter that its controllers change while it runs. With UseMoveSpeed
/// and a positive MoveSpeed the body moves MoveSpeed units a second along MoveDir; otherwise it
/// moves by the animator's root motion. UseRotDir turns it toward RotDir, else toward the
/// TargetRotate a controller sets. SmoothRot turns TurnSpeed times the frame time of the remaining
/// angle a frame instead of snapping. DampAnim is the damping time of the animator's move
/// parameters.
/// </summary>
[Serializable]
public class Parameters
{
    public bool AutoGetUp = true;
    public bool DisableMove;
    public bool DisableRotation;
    public bool UseMoveSpeed;
    public float MoveSpeed;
    public bool UseRotDir = true;
    public bool SmoothRot = true;
    public float TurnSpeed = 10f;
    public float DampAnim = 0.1f;

    /// <summary>
    /// Whether the animator is matching a target this update; written by ThirdPersonCharacter.
    /// </summary>
    [NonSerialized]
    public bool MatchTarget;
}
