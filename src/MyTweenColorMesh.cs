using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The class represents a tween color animation for 3D objects.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class MyTweenColorMesh : MonoBehaviour
{
    /// <summary>
    /// The from color of the tween.
    /// </summary>
    public Color From = Color.white;

    /// <summary>
    /// The to color of the tween.
    /// </summary>
    public Color To = Color.white;

    /// <summary>
    /// The animation curve of the tween.
    /// </summary>
    public AnimationCurve Curve;

    /// <summary>
    /// The play style of the tween.
    /// </summary>
    public Styles PlayStyle;

    /// <summary>
    /// The factor of the animation from 0 to 1.
    /// </summary>
    private float factor;

    /// <summary>
    /// The speed of the animation.
    /// </summary>
    public float Speed = 1;

    /// <summary>
    /// The time of the animation.
    /// </summary>
    public float time = 1;

    /// <summary>
    /// The direction of the animation from false (backward) to true (forward).
    /// </summary>
    private bool direction;

    /// <summary>
    /// The current MeshRenderer component of the 3D object.
    /// </summary>
    private MeshRenderer CurMesh;

    /// <summary>
    /// A unity event that is invoked when the tween is finished.
    /// </summary>
    public UnityEvent OnFineshed;

    /// <summary>
    /// A unity event that is invoked when the tween is looped.
    /// </summary>
    public UnityEvent OnLoopIterationFineshed;

    /// <summary>
    /// A unity event that is invoked when the tween is pingponged.
    /// </summary>
    public UnityEvent OnPinPongIterationFineshed;

    /// <summary>
    /// The enum that defines the play styles of the tween: Once, Loop, PingPong.
    /// </summary>
    public enum Styles
    {
        Once,
        Loop,
        PingPong
    }

    /// <summary>
    /// The enum that defines the speed or time of the tween animation.
    /// This determines the speed or the time it takes to complete the animation
    /// </summary>
    public enum SpeedTimeType
    {
        Speed,
        Time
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
    /// The enum for updating speed or time of this animation
    /// </summary>
    public SpeedTimeType SpeedTime;

    /// <summary>
    /// The enum for updating mode of this animation
    /// </summary>
    public UpdateMode currentUpdateMode;

    /// <summary>
    /// This method is called when the script instance is being loaded.
    /// It gets the MeshRenderer component of the 3D object and sets the initial direction to forward.
    /// </summary>
    private void Awake()
    {
        // Accessing material further down gives this renderer its own material instance, so other
        // objects sharing the original material are not recolored.
        CurMesh = this.GetComponent<MeshRenderer>();
        direction = true;
    }

    /// <summary>
    /// This method is called when the object becomes enabled and active.
    /// It resets the factor of the animation to 0 if the direction is forward or 1 if the direction is backward.
    /// </summary>
    private void OnEnable()
    {
        // Re-enabling restarts from the start end of the current direction instead of resuming.
        factor = direction ? 0.0f : 1.0f;
    }

    /// <summary>
    /// The logic of the tween.
    /// </summary>
    private void ScriptLogic()
    {
        //If the animation is not finished
        if (direction ? factor < 1.0f : factor > 0.0f)
        {
            //Set the color of the 3D object based on the factor of the animation and the animation curve
            CurMesh.material.color = Color.Lerp(From, To, Curve.Evaluate(factor));

            //Increment or decrement the factor of the animation based on the direction and the speed or the time of the animation
            switch (SpeedTime)
            {
                // Speed is in runs per second: Speed 2 finishes a run in 0.5 s; Speed 0 never
                // finishes.
                case SpeedTimeType.Speed:
                    // Scaled deltaTime only, so this tween freezes while Time.timeScale is 0. In
                    // FixedUpdate mode deltaTime reads as the fixed step.
                    factor += Time.deltaTime * Speed * (direction ? 1.0f : -1.0f);
                    break;
                // Time is in seconds per run: time 2 advances factor by 0.5 per second; time 0
                // gives an infinite step that ends the run on the first frame.
                case SpeedTimeType.Time:
                    factor += Time.deltaTime / time * (direction ? 1.0f : -1.0f);
                    break;
            }
        }
        else
        {
            switch (PlayStyle)
            {
                case Styles.Once:
                    //Set the color of the 3D object to the final value based on the animation curve and the direction
                    CurMesh.material.color = Color.Lerp(From, To, Curve.Evaluate(direction ? 1.0f : 0.0f));

                    //Disable the script
                    this.enabled = false;

                    //Invoke the OnFineshed event if it exists
                    if (OnFineshed != null)
                    {
                        // The script is disabled first, so a replay started from a listener runs.
                        OnFineshed.Invoke();
                    }
                    break;
                // Loop jumps straight back to the start end, so From and To appear in sequence
                // with a pop unless the curve ends where it began.
                case Styles.Loop:
                    //Reset the factor of the animation to the initial value based on the direction
                    factor = direction ? 0.0f : 1.0f;

                    //Invoke the OnLoopIterationFineshed event if it exists
                    if (OnLoopIterationFineshed != null)
                    {
                        OnLoopIterationFineshed.Invoke();
                    }
                    break;
                case Styles.PingPong:
                    //Reset the factor of the animation to the initial value based on the direction
                    factor = direction ? 1.0f : 0.0f;

                    //Swap the direction of the animation
                    SwapDirection();

                    //Invoke the OnPinPongIterationFineshed event if it exists
                    if (OnPinPongIterationFineshed != null)
                    {
                        OnPinPongIterationFineshed.Invoke();
                    }
                    break;
            }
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
    /// This method swaps the direction of the animation from forward to backward or vice versa.
    /// </summary>
    public void SwapDirection()
    {
        direction = !direction;
    }

    /// <summary>
    /// This method plays the animation from the initial state to the final state.
    /// It sets the PlayStyle to Once and the direction to forward, and enables the script.
    /// </summary>
    public void PlayForwrd()
    {
        PlayStyle = Styles.Once;
        direction = true;
        factor = 0.0f;
        // This overrides any Loop or PingPong style set in the Inspector; the run plays once and
        // then disables the component.
        this.enabled = true;
    }

    /// <summary>
    /// This method plays the animation from the final state to the initial state.
    /// It sets the PlayStyle to Once and the direction to backward, and enables the script.
    /// </summary>
    public void PlayRewers()
    {
        PlayStyle = Styles.Once;
        direction = false;
        factor = 1.0f;
        this.enabled = true;
    }

    /// <summary>
    /// This method destroys the game object that the script is attached to.
    /// </summary>
    public void DestroyThisGameObject()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// This method disables the game object that the script is attached to.
    /// </summary>
    public void DisableThisGameObject()
    {
        this.gameObject.SetActive(false);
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

}
