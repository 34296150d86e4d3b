/*
 * Turns requests from the brain scripts into parameters on the Animator exposed by the sibling
 * McLifeInfo. Parameter hashes are computed once per instance, and every method silently does
 * nothing if McLifeInfo or its anim is missing.
 */
using UnityEngine;

public class GrandmaController : MonoBehaviour {

    private McLifeInfo curLifeInfo;

    /// <summary>
    /// MotoIn, MotoOut, PickUp and Throw fire triggers once, while Stairs and the move parameter
    /// are bools that hold until cleared, which is why callers track their own walk and stairs
    /// flags.
    /// </summary>
    private int motoInHash = Animator.StringToHash("MotoIn");
    private int motoOutHash = Animator.StringToHash("MotoOut");
    private int stairsHash = Animator.StringToHash("Stairs");

    private int pickUpClodHach = Animator.StringToHash("PickUpClod");
    private int throwClodClodHach = Animator.StringToHash("ThrowClod");


    /// <summary>
    /// Looked up once in Awake; a McLifeInfo added later is not picked up.
    /// </summary>
    protected void Awake() {
        curLifeInfo = GetComponent<McLifeInfo>();
    }

    public void MotoIn() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetTrigger(motoInHash);
        }
    }

    public void MotoOut() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetTrigger(motoOutHash);
        }
    }

    public void BeginStairs() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetBool(stairsHash, true);
        }
    }

    public void EndStairs() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetBool(stairsHash, false);
        }
    }

    public void Walk() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetBool(McLifeInfo.McAnim.mc_move, true);
        }
    }

    public void StopWalk() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
        }
    }

    public void PickUp() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetTrigger(pickUpClodHach);
        }
    }

    public void Throw() {
        if (curLifeInfo != null && curLifeInfo.anim != null) {
            curLifeInfo.anim.SetTrigger(throwClodClodHach);
        }
    }
}
