using UnityEngine;
using UnityEngine.Events;

namespace MyTween
{
    /// <summary>
    /// The class represents a tween that changes the rotation of a game object/object.
    /// </summary>
    public class MyTweenRotate : MonoBehaviour, IMyTween
    {
        /// <summary>
        /// If true, the tween will use the unscaled delta time for the animation.
        /// </summary>
        public bool UnscaledDeltaTime;

        /// <summary>
        /// The from rotation of the tween.
        /// </summary>
        public Vector3 From;

        /// <summary>
        /// The to rotation of the tween.
        /// </summary>
        public Vector3 To;

        /// <summary>
        /// The animation curve of the tween.
        /// </summary>
        public AnimationCurve Curve;

        /// <summary>
        /// The enum for updating rotations types: LocalRotation or GlobalRotation.
        /// </summary>
        public enum RotationType
        {
            LocalRotation,
            GlobalRotation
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
        /// This determines the rotation speed or the time it takes to complete the animation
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
        /// Enum for styles of playback
        /// </summary>
		public Styles PlayStyle;

        /// <summary>
        /// The enum for the rotation type of this animation
        /// </summary>
        public RotationType currentRotationType;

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
        /// The quternion for the current from rotation.
        /// </summary>
        private Quaternion m_From;

        /// <summary>
        /// The quternion for the current to rotation.
        /// </summary>
        private Quaternion m_To;

        /// <summary>
        /// The factor of the animation from 0 to 1.
        /// </summary>
        private float factor;

        /// <summary>
        /// The direction of the animation from false (backward) to true (forward).
        /// </summary>
        private bool direction;

        /// <summary>
        /// The transform component of the current game object.
        /// </summary>
        private Transform CurTransform;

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
        /// It gets the transform component of the current game object and sets the from and to rotations to quaternions and sets the initial direction to forward.
        /// </summary>
        void Awake()
        {
            CurTransform = this.GetComponent<Transform>();

            // From and To are converted once in Awake, so changing them at runtime has no effect
            // until the component is recreated.
            m_From = Quaternion.Euler(From);
            m_To = Quaternion.Euler(To);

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
                //Set the rotation of the game object/object based on the factor of the animation, the animation curve, and the current rotation type
                switch (currentRotationType)
                {
                    case RotationType.LocalRotation:
                        // SlerpUnclamped takes the shortest arc between the two quaternions, so
                        // From (0,0,0) to To (0,270,0) turns -90 degrees, not +270.
                        CurTransform.localRotation = Quaternion.SlerpUnclamped(m_From, m_To, Curve.Evaluate(factor));
                        break;
                    case RotationType.GlobalRotation:
                        // With curve values above 1 the rotation overshoots past To along the same
                        // arc instead of clamping.
                        CurTransform.rotation = Quaternion.SlerpUnclamped(m_From, m_To, Curve.Evaluate(factor));
                        break;
                }

                //Increment or decrement the factor of the animation based on the direction and the speed or time of the animation
                switch (SpeedTime)
                {
                    case SpeedTimeType.Speed:
                        // Speed is in runs per second, not degrees: Speed 2 completes any From-To
                        // turn in 0.5 s.
                        factor += DeltaTimeT * Speed * (direction ? 1.0f : -1.0f);
                        break;
                    case SpeedTimeType.Time:
                        // time is seconds per run; time 0 ends the run on the first frame.
                        factor += DeltaTimeT / time * (direction ? 1.0f : -1.0f);
                        break;
                }
            }
            else
            {
                switch (PlayStyle)
                {
                    case Styles.Once:
                        //Set the rotation of the game object/object to the final value based on the animation curve, the direction, and the current rotation type
                        switch (currentRotationType)
                        {
                            case RotationType.LocalRotation:
                                // Snaps to Curve(1) or Curve(0), which is exactly To or From only
                                // when the curve ends at 1 and 0.
                                CurTransform.localRotation = Quaternion.SlerpUnclamped(m_From, m_To, Curve.Evaluate(direction ? 1.0f : 0.0f));
                                break;
                            case RotationType.GlobalRotation:
                                CurTransform.rotation = Quaternion.SlerpUnclamped(m_From, m_To, Curve.Evaluate(direction ? 1.0f : 0.0f));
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
                    // Loop restarts from the start end, so the rotation snaps back to From each
                    // iteration.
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
    }
}
