/*
 * Fades a CanvasGroup's alpha from From to To along Curve. A progress factor between 0 and 1
 * drives the fade, and one of the three Unity update callbacks advances it each frame. direction
 * decides whether the factor climbs or falls. At the end of a pass the play style either finishes
 * and disables the component, restarts the pass, or reverses it, and raises the matching event.
 * PlayForwrd and PlayRewers force a single pass and re-enable the component.
 */
using UnityEngine.Events;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class MyTweenAlpha : MonoBehaviour {

    public enum UpdateMode{
        FixedUpdate,
        Update,
        LateUpdate
    } 
    public UpdateMode currentUpdateMode;
    public enum Styles {
        Once,
        Loop,
        PingPong
    }
    public Styles PlayStyle;
    public AnimationCurve Curve;
    public float From;
    public float To;
    //Уменьшение времени - увеличение скорости
    public  enum SpeedTimeType{
        Speed,
        Time
    }
    public SpeedTimeType SpeedTime;

    public float Speed = 1.0f;
    public float time = 1.0f;


    /// <summary>
    /// Progress through one pass; the curve is sampled at this value, and on the last frame it may
    /// step slightly past 0 or 1.
    /// </summary>
    private float factor;
    private bool direction; //true forwrd
    private CanvasGroup CurColor;
    public UnityEvent OnFineshed;
    public UnityEvent OnLoopIterationFineshed;
    public UnityEvent OnPinPongIterationFineshed;

    void Awake(){
        CurColor = GetComponent<CanvasGroup>();
        direction = true;
    }
	void OnEnable () {
        // Each enable restarts from the start of the current direction: 0 going forward, 1 going
        // back.
        factor = direction ? 0.0f : 1.0f;
	}
    void ScriptLogic()
    {
        if ((direction ? factor < 1.0f : factor > 0.0f))
        {
            // Alpha is written before the step, so the frame that crosses the end never shows the
            // end value; the finishing branch below writes it.
            CurColor.alpha = Mathf.Lerp(From, To, Curve.Evaluate(factor));

            switch (SpeedTime)
            {
                case SpeedTimeType.Speed:
                    // Speed is passes per second: Speed 2 adds 2·deltaTime each frame, so a pass
                    // ends in 0.5 s.
                    factor += Time.deltaTime * Speed * (direction ? 1.0f : -1.0f);
                    break;
                case SpeedTimeType.Time:
                    // time is seconds per pass: time 2 adds deltaTime/2 each frame, so a pass
                    // takes 2 s.
                    factor += Time.deltaTime / time * (direction ? 1.0f : -1.0f);
                    break;
            }

        }
        else
        {
            switch (PlayStyle)
            {
                case Styles.Once:
                    // Samples the curve exactly at the end reached, so the last shown alpha is the
                    // true end value even if the factor overshot.
                    CurColor.alpha = Mathf.Lerp(From, To, Curve.Evaluate(direction ? 1.0f : 0.0f));

                    // Once mode sets the final alpha and disables itself before the listeners, so
                    // Update stops until played again, by a listener too.
                    this.enabled = false;

                    if (OnFineshed != null)
                        OnFineshed.Invoke();
                    break;
                case Styles.Loop:
                    // Loop jumps back to the start of the same direction, so the fade repeats
                    // without reversing.
                    factor = direction ? 0.0f : 1.0f;

                    if (OnLoopIterationFineshed != null)
                        OnLoopIterationFineshed.Invoke();

                    break;
                case Styles.PingPong:
                    // PingPong pins the factor at the end it reached and then flips direction, so
                    // the next pass runs back from there.
                    factor = direction ? 1.0f : 0.0f;
                    SwapDirection();

                    if (OnPinPongIterationFineshed != null)
                        OnPinPongIterationFineshed.Invoke();

                    break;
            }
        }
    }
    void FixedUpdate()
    {
        // ScriptLogic runs only from the callback chosen by currentUpdateMode; all three step with
        // Time.deltaTime.
        if (currentUpdateMode == UpdateMode.FixedUpdate)
        {
            ScriptLogic();
        }
    }
    void Update()
    {
        if (currentUpdateMode == UpdateMode.Update)
        {
            ScriptLogic();
        }
    }
    void LateUpdate()
    {
        if (currentUpdateMode == UpdateMode.LateUpdate)
        {
            ScriptLogic();
        }
    }
    public void SwapDirection()
    {
        direction = !direction;
    }
    /// <summary>
    /// Forces a single forward pass from 0, replacing any Loop or PingPong style set before.
    /// </summary>
    public void PlayForwrd()
    {
        PlayStyle = Styles.Once;
        direction = true;
        factor = 0.0f;
        this.enabled = true;
    }

    public void PlayRewers()
    {
        PlayStyle = Styles.Once;
        direction = false;
        factor = 1.0f;
        this.enabled = true;
    }

    public void DestroyThisGameObject()
    {
        Object.Destroy(this.gameObject);
    }

    public void DisableThisGameObject()
    {
        this.gameObject.SetActive(false);
    }

    public bool DirectionStatus()
    {
        return direction;
    }

    public void SetDirection(bool newDirection)
    {
        direction = newDirection;
    }

}
