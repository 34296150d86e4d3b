using UnityEngine;

namespace AnimationIK
{
    /// <summary>
    /// One IK solver of IKController: SetAnimator once before the first ManualUpdate, then
    /// ManualUpdate each frame in the loop step GetTypeUpdate names, after the animation.
    /// </summary>
    public interface IWrapperIK
    {
        TypeUpdate GetTypeUpdate { get; }
        void SetAnimator(Animator anim);
        void ManualUpdate();
    }
}
