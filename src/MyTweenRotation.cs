using UnityEngine;

/// <summary>
/// The class represents a tween whch rotates a game object/object.
/// </summary>
public class MyTweenRotation : MonoBehaviour
{
    /// <summary>
    /// If true, the tween will use the unscaled delta time for the animation.
    /// </summary>
    public bool UnscaledDeltaTime;

    /// <summary>
    /// The axis of the rotation.
    /// </summary>
    public Vector3 Axis;

    /// <summary>
    /// The speed of the animation.
    /// </summary>
	public float Speed = 1;

    /// <summary>
    /// The current speed type to rotate animation.
    /// </summary>
	public SpeedType CurrentSpeedType;

    /// <summary>
	/// The enum that defines the speed types of rotation: Degps, Revps.
	/// </summary>
	public enum SpeedType
    {
        Degps,
        Revps
    }

    /// <summary>
    /// The enum that defines the update modes of the tween: FixedUpdate, Update, LateUpdate.
    /// </summary>
    public enum UpdateMode
    {
        FixedUpdate,
        Update,
        LateUpdate
    }

    /// <summary>
    /// The enum for updating mode of this animation
    /// </summary>
    public UpdateMode currentUpdateMode;

    /// <summary>
    /// The direction of the animation from false (backward) to true (forward).
    /// </summary>
    private bool direction;

    /// <summary>
    /// This method is called when the script instance is being loaded.
    /// It sets the initial direction to forward.
    /// </summary>
	private void Awake()
    {
        // Direction is not reset on enable, so a reversed spin stays reversed after the object is
        // re-enabled.
        direction = true;
    }

    /// <summary>
    /// The logic of the tween.
    /// </summary>
    private void ScriptLogic()
    {
        //Time type
        float DeltaTimeT = UnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;
        switch (CurrentSpeedType)
        {
            //Degrees per second.
            case SpeedType.Degps:
                // Rotate with only an axis and an angle rotates in local space, so Axis is
                // relative to the object's current orientation.
                transform.Rotate(Axis, DeltaTimeT * Speed * (direction ? 1.0f : -1.0f));
                break;

            //Rotations (Revolutions) per second.
            case SpeedType.Revps:
                // Example: Speed 0.5 in Revps is 180 degrees per second.
                transform.Rotate(Axis, DeltaTimeT * Speed * 360.0f * (direction ? 1.0f : -1.0f));
                break;
        }
    }

    /// <summary>
    /// This method is called every fixed frame if the update mode is FixedUpdate.
    /// It invokes the script logic method.
    /// </summary>
    private void FixedUpdate()
    {
        //If the update mode is FixedUpdate
        if (currentUpdateMode == UpdateMode.FixedUpdate)
        {
            //Invoke the script logic method
            ScriptLogic();
        }
    }

    /// <summary>
    /// This method is called every frame if the update mode is Update.
    /// It invokes the script logic method.
    /// </summary>
    private void Update()
    {
        //If the update mode is Update
        if (currentUpdateMode == UpdateMode.Update)
        {
            //Invoke the script logic method
            ScriptLogic();
        }
    }

    /// <summary>
    /// This method is called every frame after Update if the update mode is LateUpdate.
    /// It invokes the script logic method.
    /// </summary>
    private void LateUpdate()
    {
        //If the update mode is LateUpdate
        if (currentUpdateMode == UpdateMode.LateUpdate)
        {
            //Invoke the script logic method
            ScriptLogic();
        }
    }

    /// <summary>
    /// This method returns the current direction of the animation.
    /// </summary>
    /// <returns>True if the direction is forward, false if the direction is backward.</returns>
    public bool DirectionStatus()
    {
        return direction;
    }

    /// <summary>
    /// This method sets the direction of the animation to the given value.
    /// </summary>
    /// <param name="newDirection">The new direction of the animation.</param>
    public void SetDirection(bool newDirection)
    {
        direction = newDirection;
    }

    /// <summary>
    /// This method swaps the direction of the animation from forward to backward or vice versa.
    /// </summary>
    public void SwapDirection()
    {
        direction = !direction;
    }

}
