using UnityEngine;
using UnityEngine.Events;

namespace MyTween
{
    /// <summary>
    /// The class represents a tween that changes the position of a game object/object.
    /// </summary>
    public class MyTweenPosition : MonoBehaviour, IMyTween
    {
        /// <summary>
        /// If true, the tween will use the unscaled delta time for the animation.
        /// </summary>
        public bool UnscaledDeltaTime;

        /// <summary>
        /// The position to start the animation from.
        /// </summary>
        public Vector3 From;

        /// <summary>
        /// The position to end the animation at.
        /// </summary>
        public Vector3 To;

        /// <summary>
        /// The animation curve of the tween.
        /// </summary>
        public AnimationCurve Curve;

        /// <summary>
        /// The enum for offsets the position: LocalPosition, GlobalPosition.
        /// </summary>
        public enum PositionType
        {
            LocalPosition,
            GlobalPosition
        }

        /// <summary>
        /// The enum that defines where to start from: the From vector or the current position of the transform.
        /// </summary>
        public enum FromType
        {
            VectorFrom,
            TransformFrom,
        }

        /// <summary>
        /// The enum for styles of playback: Once, Loop, PingPong.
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
        /// The enum for styles of playback
        /// </summary>
        public Styles PlayStyle;

        /// <summary>
        /// The enum for offsets the position
        /// </summary>
        public PositionType currentPositionType;

        /// <summary>
        /// The enum for starting position mode
        /// </summary>
        public FromType fromType;

        /// <summary>
        /// The enum for updating mode of this animation
        /// </summary>
        public UpdateMode currentUpdateMode;

        /// <summary>
        /// The speed of the animation.
        /// </summary>
        public float Speed = 1;

        /// <summary>
        /// The time of the animation.
        /// </summary>
        public float time = 1;

        /// <summary>
        /// The enum for updating speed or time of this animation
        /// </summary>
        public SpeedTimeType SpeedTime;

        /// <summary>
        /// The factor of the animation from 0 to 1.
        /// </summary>
        private float factor;

        /// <summary>
        /// The direction of the animation from false (backward) to true (forward).
        /// </summary>
        private bool direction;

        /// <summary>
        /// A unity event that is invoked when the tween is finished.
        /// </summary>
        public UnityEvent OnFineshed;

        /// <summary>
        /// The action given through IMyTween, executed when the tween is finished.
        /// </summary>
        private System.Action OnFinishedAction;

        /// <summary>
        /// A unity event that is invoked when the tween is looped.
        /// </summary>
        public UnityEvent OnLoopIterationFineshed;

        /// <summary>
        /// A unity event that is invoked when the tween is pingponged.
        /// </summary>
        public UnityEvent OnPinPongIterationFineshed;

        /// <summary>
        /// This method is called when the script instance is being loaded.
        /// It sets the initial direction to forward.
        /// </summary>
        void Awake()
        {
            direction = true;
        }

        /// <summary>
        /// This method is called when the object becomes enabled and active.
        /// It resets the factor of the animation to 0 if the direction is forward or 1 if the direction is backward.
        /// </summary>
        void OnEnable()
        {
            factor = direction ? 0.0f : 1.0f;
        }

        /// <summary>
        /// The logic of the tween.
        /// </summary>
        void ScriptLogic()
        {
            //Time type
            float DeltaTimeT = UnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;

            //If the animation is not finished
            if (direction ? factor < 1.0f : factor > 0.0f)
            {
                //Set the position of the game object/object based on the factor of the animation, the animation curve, and the current position type
                switch (currentPositionType)
                {
                    // Positions are local to the parent, so From and To move with the parent.
                    case PositionType.LocalPosition:
                        // With TransformFrom the lerp starts from the current position every
                        // frame, so movement eases toward To in proportion to the curve value and
                        // does not retrace a fixed path; playing back or looping does not return
                        // to the start.
                        this.transform.localPosition = Vector3.LerpUnclamped(fromType == FromType.VectorFrom ? From : this.transform.localPosition, To, Curve.Evaluate(factor));
                        break;
                    case PositionType.GlobalPosition:
                        // Writing world position on a child still stores a parent-relative value,
                        // so later parent movement carries this object along.
                        this.transform.position = Vector3.LerpUnclamped(fromType == FromType.VectorFrom ? From : this.transform.position, To, Curve.Evaluate(factor));
                        break;
                }

                //Increment or decrement the factor of the animation based on the direction and the speed or time of the animation
                switch (SpeedTime)
                {
                    case SpeedTimeType.Speed:
                        // Speed is in runs per second: Speed 4 finishes a run in 0.25 s.
                        factor += DeltaTimeT * Speed * (direction ? 1.0f : -1.0f);
                        break;
                    case SpeedTimeType.Time:
                        // time is seconds per run: time 0.5 means a factor step of 2 × delta each
                        // frame; time 0 ends the run on the first frame.
                        factor += DeltaTimeT / time * (direction ? 1.0f : -1.0f);
                        break;
                }
            }
            else
            {
                switch (PlayStyle)
                {
                    case Styles.Once:
                        //Set the position of the game object/object to the final value based on the animation curve, the direction, and the current position type
                        switch (currentPositionType)
                        {
                            case PositionType.LocalPosition:
                                // Snaps to Curve(1) or Curve(0), which is To or From only when the
                                // curve itself ends at 1 and 0.
                                this.transform.localPosition = Vector3.LerpUnclamped(fromType == FromType.VectorFrom ? From : this.transform.localPosition, To, Curve.Evaluate(direction ? 1.0f : 0.0f));
                                break;
                            case PositionType.GlobalPosition:
                                this.transform.position = Vector3.LerpUnclamped(fromType == FromType.VectorFrom ? From : this.transform.position, To, Curve.Evaluate(direction ? 1.0f : 0.0f));
                                break;
                        }

                        //Disable the script
                        this.enabled = false;

                        //Invoke the OnFineshed event if it exists
                        if (OnFineshed != null)
                        {
                            // The script is disabled first, so a replay started from a listener
                            // runs.
                            OnFineshed.Invoke();
                        }

                        //Execute the OnFinishedAction if it exists, cleared first so that it can start a new run
                        if (OnFinishedAction != null)
                        {
                            System.Action onFinish = OnFinishedAction;
                            OnFinishedAction = null;
                            onFinish();
                        }
                        break;
                    // Loop restarts from the start end, so the object jumps back to From each
                    // iteration when fromType is VectorFrom.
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
        void FixedUpdate()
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
        void Update()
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
        void LateUpdate()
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
        /// It calls the PlayForwrd method without any parameters and keeps OnFinish.
        /// </summary>
        /// <param name="OnFinish">The action to be executed when the animation is finished.</param>
        void IMyTween.PlayForwrd(System.Action OnFinish)
        {
            PlayForwrd();
            OnFinishedAction = OnFinish;
        }

        /// <summary>
        /// This method plays the animation from the final state to the initial state.
        /// It calls the PlayRewers method without any parameters and keeps OnFinish.
        /// </summary>
        /// <param name="OnFinish">The action to be executed when the animation is finished.</param>
        void IMyTween.PlayRewers(System.Action OnFinish)
        {
            PlayRewers();
            OnFinishedAction = OnFinish;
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
            // This overrides any Loop or PingPong style set in the Inspector.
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

        /// <summary>
        /// This method sets the style of the animation to the given value.
        /// </summary>
        /// <param name="newStyle">The new style of the animation.</param>
        public void SetStyle(Styles newStyle)
        {
            PlayStyle = newStyle;
        }

        /// <summary>
        /// This method resets the position of the game object/object to its starting value based on the from type and the current position type.
        /// It also sets the factor of the animation to 0.
        /// </summary>
		public void MyReset()
        {
            switch (currentPositionType)
            {
                case PositionType.LocalPosition:
                    // With TransformFrom this assigns the position to itself, so only factor is
                    // reset.
                    this.transform.localPosition = (fromType == FromType.VectorFrom ? From : this.transform.localPosition);
                    break;
                case PositionType.GlobalPosition:
                    this.transform.position = (fromType == FromType.VectorFrom ? From : this.transform.position);
                    break;
            }

            // The direction is untouched, so after a backward run this leaves factor 0 with
            // direction false, which already counts as finished on the next frame.
            factor = 0.0f;
        }
    }
}
