using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MyTween
{
    /// <summary>
    /// The class represents a tween color animation for UI elements.
    /// </summary>
    [RequireComponent(typeof(Graphic))]
    public class MyTweenColor : MonoBehaviour, IMyTween
    {
        /// <summary>
        /// If true, the tween will use the unscaled delta time for the animation.
        /// </summary>
        public bool UnscaledDeltaTime;
        /// <summary>
        /// The action to be executed when the animation is finished.
        /// </summary>
        private Action OnFinishedAction;
        /// <summary>
        /// The temporary action to be executed when the animation is finished.
        /// </summary>
        private Action OnFinishedActionTemp;
        /// <summary>
        /// The play style of the tween.
        /// </summary>
        public Styles PlayStyle;
        /// <summary>
        /// The factor of the animation from 0 to 1.
        /// </summary>
        private float factor;
        /// <summary>
        /// The direction of the animation from false (backward) to true (forward).
        /// </summary>
        private bool direction;
        /// <summary>
        /// The current UI element.
        /// </summary>
        private Graphic CurColor;
        /// <summary>
        /// The gradient of the tween.
        /// </summary>
        public Gradient colorOverTime = new Gradient();
        /// <summary>
        /// The duration of the tween in seconds.
        /// </summary>
        [Tooltip("Seconds.")]
        public float duration = 1f;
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
        /// This method is called when the script instance is being loaded.
        /// It gets the graphic component of the UI element and sets the initial direction to forward.
        /// </summary>
        private void Awake()
        {
            // GetComponent runs once here, so replacing the Graphic at runtime leaves this
            // reference pointing at the old or destroyed component.
            CurColor = this.GetComponent<Graphic>();
            // Awake runs before the first OnEnable, so the first enable always starts at factor 0
            // and plays forward.
            direction = true;
        }

        /// <summary>
        /// This method is called when the object becomes enabled and active.
        /// It resets the factor of the animation to 0 if the direction is forward or 1 if the direction is backward.
        /// </summary>
        private void OnEnable()
        {
            // Re-enabling restarts from the start end of the current direction instead of
            // resuming, so any mid-run progress is lost when the object is toggled.
            factor = direction ? 0.0f : 1.0f;
        }

        /// <summary>
        /// The logic of the tween.
        /// </summary>
        private void ScriptLogic()
        {
            //Time type
            float DeltaTimeT = UnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;

            //If the animation is not finished
            if (direction ? factor < 1.0f : factor > 0.0f)
            {
                //Set the color of the UI element based on the factor of the animation
                CurColor.color = colorOverTime.Evaluate(factor);

                //Increment or decrement the factor of the animation based on the direction and the duration of the animation
                factor += DeltaTimeT / duration * (direction ? 1.0f : -1.0f);
            }
            else
            {
                // This branch is reached one frame after factor crosses its end, so the last
                // colour drawn in the running branch can be short of the gradient's end; only Once
                // snaps to the exact end value.
                switch (PlayStyle)
                {
                    case Styles.Once:
                        //Set the color of the UI element to the final value based on the direction
                        CurColor.color = colorOverTime.Evaluate(direction ? 1.0f : 0.0f);

                        //Disable the script
                        this.enabled = false;

                        //Invoke the OnFineshed event if it exists
                        if (OnFineshed != null)
                        {
                            // The component is disabled first, so a listener that calls
                            // PlayForwrd or PlayRewers starts the tween again.
                            OnFineshed.Invoke();
                        }
                        break;
                    // Loop jumps straight back to the start end, so the gradient must match at
                    // both ends or the colour visibly pops each iteration.
                    case Styles.Loop:
                        //Reset the factor of the animation to the initial value based on the direction
                        factor = direction ? 0.0f : 1.0f;

                        //Invoke the OnLoopIterationFineshed event if it exists
                        if (OnLoopIterationFineshed != null)
                        {
                            OnLoopIterationFineshed.Invoke();
                        }

                        break;
                    // The factor is set to the end it just reached, then the direction flips, so
                    // the next pass starts exactly there and runs back the other way.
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

                //Execute the OnFinishedAction if it exists
                if (OnFinishedAction != null)
                {
                    // The callback is copied and cleared before it is invoked, so a callback that
                    // starts a new run can set a fresh OnFinishedAction without it being wiped
                    // afterwards.
                    OnFinishedActionTemp = OnFinishedAction;
                    OnFinishedAction = null;
                    // Loop and PingPong also reach this point, so a callback passed to PlayForwrd
                    // or PlayRewers fires after the first iteration even when the style was
                    // changed to repeat.
                    OnFinishedActionTemp();
                }
            }
        }

        /// <summary>
        /// This method is called every frame.
        /// It invokes the script logic method.
        /// </summary>
        private void Update()
        {
            ScriptLogic();
        }

        /// <summary>
        /// This method swaps the direction of the animation from forward to backward or vice versa.
        /// </summary>
        public void SwapDirection()
        {
            direction = !direction;
        }

        /// <summary>
        /// This method resets the animation to its initial state.
        /// It sets the direction to forward, the factor to 0 or 1 based on the direction, and disables the script.
        /// It also invokes the script logic method.
        /// </summary>
        public void ManualReset()
        {
            direction = true;
            // Direction is always true here, so factor is always 0.
            factor = direction ? 0.0f : 1.0f;
            // Disabling before calling ScriptLogic means the one call paints the start colour and
            // advances factor by one frame step, but Update does not run again until re-enabled,
            // and OnEnable then resets factor to 0.
            this.enabled = false;
            ScriptLogic();
        }

        /// <summary>
        /// This method plays the animation from the initial state to the final state.
        /// It sets the OnFinishedAction to the given action, the PlayStyle to Once, the direction to forward, the factor to 0, and enables the script.
        /// </summary>
        /// <param name="OnFinish">The action to be executed when the animation is finished.</param>
        public void PlayForwrd(Action OnFinish)
        {
            // Only one callback is kept, so a second play call before the first run ends replaces
            // the earlier callback and that one never fires.
            OnFinishedAction = OnFinish;
            PlayStyle = Styles.Once;
            direction = true;
            factor = 0.0f;
            // Setting enabled to true runs OnEnable when the component was disabled, which
            // recomputes the same factor from the direction set above, so the order of these lines
            // keeps the start value consistent.
            this.enabled = true;
        }

        /// <summary>
        /// This method plays the animation from the final state to the initial state.
        /// It sets the OnFinishedAction to the given action, the PlayStyle to Once, the direction to backward, the factor to 1, and enables the script.
        /// </summary>
        /// <param name="OnFinish">The action to be executed when the animation is finished.</param>
        public void PlayRewers(Action OnFinish)
        {
            OnFinishedAction = OnFinish;
            PlayStyle = Styles.Once;
            direction = false;
            factor = 1.0f;
            // With direction false the run counts factor down from 1 to 0, so the gradient plays
            // from its end colour back to its start colour.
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
