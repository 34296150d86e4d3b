using AnimationIK;
using UnityEngine;

/// <summary>
/// The IK of a character: the aim of the upper body (AimIK), the hands (Local) and the head look
/// (tl). While the component is enabled, each solver runs after the animation, in the loop step it
/// names.
/// </summary>
[RequireComponent(typeof(Animator))]
public class IKController : MonoBehaviour
{
    public IKAim AimIK = new IKAim();
    public IKLocal Local = new IKLocal();
    public IKLookAt tl = new IKLookAt();

    private IWrapperIK[] solvers;

    private void Awake()
    {
        Animator anim = GetComponent<Animator>();
        // Upper body first, then the head and hands that ride on it.
        solvers = new IWrapperIK[] { AimIK, tl, Local };
        for (int i = 0; i < solvers.Length; i++)
        {
            solvers[i].SetAnimator(anim);
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < solvers.Length; i++)
        {
            if (solvers[i].GetTypeUpdate == TypeUpdate.LateUpdate)
            {
                solvers[i].ManualUpdate();
            }
        }
    }
}
