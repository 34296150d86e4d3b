using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The class represents a tween scale.
/// </summary>
public class MyTweenScale : MonoBehaviour
{
    /// <summary>
    /// Once, Loop, PingPong.
    /// </summary>
    public enum Styles
    {
        Once,
        Loop,
        PingPong
    }

    /// <summary>
    /// The enum that defines the speed or time of the tween animation.
    /// This determines the scaling speed or the time it takes to complete the animation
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
    /// The From scale
    /// </summary>
    public Vector3 From;

    /// <summary>
    /// The To scale
    /// </summary>
    public Vector3 To;

    /// <summary>
    /// The animation Curve
    /// </summary>
    public AnimationCurve Curve;

    /// <summary>
    /// The tween styles
    /// </summary>
    public Styles PlayStyle;

    /// <summary>
    /// The factor of the animation from 0 to 1
    /// </summary>
    private float factor;

    /// <summary>
    /// The speed of animation
    /// </summary>
    public float Speed = 1;

    /// <summary>
    /// The time of animation
    /// </summary>
    public float time = 1;

    /// <summary>
    /// The direction of animation
    /// </summary>
    private bool direction;

    /// <summary>
    /// The tween updating mode, like Update, LateUpdate or FixedUpdate
    /// </summary>
    public UpdateMode currentUpdateMode;

    /// <summary>
    /// The enum for upodating speed or time types
    /// </summary>
    public SpeedTimeType SpeedTime;

    /// <summary>
    /// The current transform
    /// </summary>
    private Transform CurTransform;

    public UnityEvent OnFineshed;
    public UnityEvent OnLoopIterationFineshed;
    public UnityEvent OnPinPongIterationFineshed;

    /// <summary>
    /// When the script instance is being loaded
    /// </summary>
    private void Awake()
    {
        CurTransform = this.GetComponent<Transform>();
        direction = true;
    }

    /// <summary>
    /// When the object becomes enabled
    /// </summary>
    private void OnEnable()
    {
        factor = direction ? 0.0f : 1.0f;
    }

    /// <summary>
    /// The script loigc
    /// </summary>
    private void ScriptLogic()
    {
        //If the animation is not finished
        if (direction ? factor < 1.0f : factor > 0.0f)
        {
            //Set the scale of the game object/object to the lerped value based from value, to value, and the factor of the animation, and the animation curve
            CurTransform.localScale = Vector3.LerpUnclamped(From, To, Curve.Evaluate(factor));

            //Increment or decrement the factor of the animation based on the direction and the speed or time of the animation
            switch (SpeedTime)
            {
                case SpeedTimeType.Speed:
                    // Scaled deltaTime only, so the scale freezes while Time.timeScale is 0.
                    factor += Time.deltaTime * Speed * (direction ? 1.0f : -1.0f);
                    break;
                case SpeedTimeType.Time:
                    // time is seconds per run: time 2 gives a factor step of half the frame delta;
                    // time 0 ends the run on the first frame.
                    factor += Time.deltaTime / time * (direction ? 1.0f : -1.0f);
                    break;
            }
        }
        else
        {
            switch (PlayStyle)
            {
                case Styles.Once:
                    //Set the scale of the game object/object to the final value based on the animation curve and the direction
                    CurTransform.localScale = Vector3.LerpUnclamped(From, To, Curve.Evaluate(direction ? 1.0f : 0.0f));

                    //Disable the script
                    this.enabled = false;

                    //Invoke the OnFineshed event if it exists
                    if (OnFineshed != null)
                    {
                        // The script is disabled first, so a replay started from a listener runs.
                        OnFineshed.Invoke();
                    }
                    break;
                // Loop restarts from the start end, so the scale snaps back each iteration.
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
    /// Performed during FixedUpdate if the current update mode is FixedUpdate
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
    /// Performed during Update if the current update mode is Update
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
    /// Performed during LateUpdate if the current update mode is LateUpdate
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
    /// Swap animation direction to reverse
    /// </summary>
    public void SwapDirection()
    {
        direction = !direction;
    }

    /// <summary>
    /// Plays the animation forwrd
    /// </summary>
    public void PlayForwrd()
    {
        PlayStyle = Styles.Once;
        direction = true;
        factor = 0.0f;
        // This overrides any Loop or PingPong style set in the Inspector.
        this.enabled = true;
    }

    /// <summary>
    /// Plays the animation rewers
    /// </summary>
    public void PlayRewers()
    {
        PlayStyle = Styles.Once;
        direction = false;
        factor = 1.0f;
        this.enabled = true;
    }

    /// <summary>
    /// Destroys this object
    /// </summary>
    public void DestroyThisGameObject()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Disables this object
    /// </summary>
    public void DisableThisGameObject()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gets the current direction status
    /// </summary>
    /// <returns>True if the direction is forward, false if it is backward.</returns>
    public bool DirectionStatus()
    {
        return direction;
    }

    /// <summary>
    /// Sets the new direction
    /// </summary>
    /// <param name="newDirection">The new direction of the animation.</param>
    public void SetDirection(bool newDirection)
    {
        direction = newDirection;
    }
}
