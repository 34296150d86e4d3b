/*
 * Forwards the enter, end and exit of an animator state to an AnimatorWrapper on the animator's
 * GameObject, passing Type; each of the three flags opts into one of them. The wrapper is looked
 * up on first need and cached, and is skipped if absent.
 */
using UnityEngine;

public class AnimatorStateEvents : StateMachineBehaviour
{
    public bool Start;
    public bool Exit;

    public bool End;
    public int Type;
    public float NormalTime;

    /// <summary>
    /// Makes End fire at most once per pass through the state; it is cleared on both enter and
    /// exit, so the next entry can fire again.
    /// </summary>
    bool flagEnd;

    protected virtual int LocalType { get { return Type; } }

    AnimatorWrapper tpc;

    public override void OnStateEnter(Animator animator, 
        AnimatorStateInfo stateInfo, 
        int layerIndex)
    {
        flagEnd = false;

        // Clamps the trigger time into 0..1, so 1.3 becomes 1 and -0.2 becomes 0; with a value of
        // at most 1 a looping state still reaches it.
        NormalTime = NormalTime < 0 ? 0 : NormalTime > 1 ? 1 : NormalTime;
        
        if (!Start)
            return;

        if (tpc == null)
            tpc = animator.gameObject.GetComponent<AnimatorWrapper>();

        if (tpc != null)
        {
            tpc.OnAnimationStart(Type);
        }
    }

    public override void OnStateUpdate(Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        if (!End || flagEnd)
            return;

        // Fires on the first update whose normalized time reaches the threshold; if NormalTime is
        // 0 that is the first update.
        if ( stateInfo.normalizedTime >= NormalTime )
        {
            flagEnd = true;
            if (tpc == null)
                tpc = animator.gameObject.GetComponent<AnimatorWrapper>();
            if (tpc != null)
            {
                tpc.OnAnimationEnd(Type);
            }
        }
    }

    public override void OnStateExit(Animator animator, 
        AnimatorStateInfo stateInfo, 
        int layerIndex)
    {
        flagEnd = false;

        if (!Exit)
            return;

        if (tpc == null)
            tpc = animator.gameObject.GetComponent<AnimatorWrapper>();

        if (tpc != null)
        {
            tpc.OnAnimationExit(Type);
        }
    }
}
