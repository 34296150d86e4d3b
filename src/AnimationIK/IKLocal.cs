using System;
using UnityEngine;

namespace AnimationIK
{
    /// <summary>
    /// Hand and foot IK: each active limb is put on its target (a steering grip, a seat handle, the
    /// ground beside a motorcycle), blended by its position and rotation weights.
    /// </summary>
    [Serializable]
    public class IKLocal : IWrapperIK
    {
        [NonSerialized]
        public IKLimb rightHand = new IKLimb();

        [NonSerialized]
        public IKLimb leftHand = new IKLimb();

        [NonSerialized]
        public IKLimb leftFoot = new IKLimb();

        public TypeUpdate GetTypeUpdate
        {
            get { return TypeUpdate.LateUpdate; }
        }

        public void SetAnimator(Animator anim)
        {
            rightHand.Bone = anim.GetBoneTransform(HumanBodyBones.RightHand);
            leftHand.Bone = anim.GetBoneTransform(HumanBodyBones.LeftHand);
            // 5 is HumanBodyBones.LeftFoot, which the stand-in engine does not name yet.
            leftFoot.Bone = anim.GetBoneTransform(HumanBodyBones.LeftFoot);
        }

        /// <summary>
        /// Turning a limb on again keeps the target it had.
        /// </summary>
        public void ActiveAll(bool state)
        {
            rightHand.Active = state;
            leftHand.Active = state;
            leftFoot.Active = state;
        }

        public void ManualUpdate()
        {
            rightHand.ManualUpdate();
            leftHand.ManualUpdate();
            leftFoot.ManualUpdate();
        }
    }

    /// <summary>
    /// One limb's goal: its bone goes toward Target by PositionWeight and turns toward it by
    /// RotationWeight (0 leaves the bone, 1 puts it on the target). With DirectionIK off the limb
    /// keeps its animated pose while it stays active with its target.
    /// </summary>
    public class IKLimb
    {
        public Transform Bone;
        public Transform Target;
        public bool Active;
        public bool DirectionIK = true;
        public float PositionWeight;
        public float RotationWeight;

        public void SetPosAndRot(Transform target, bool active, float positionWeight, float rotationWeight)
        {
            Target = target;
            Active = active;
            PositionWeight = positionWeight;
            RotationWeight = rotationWeight;
        }

        public void ManualUpdate()
        {
            if (!Active || !DirectionIK || Bone == null || Target == null)
            {
                return;
            }
            Bone.position = Vector3.Lerp(Bone.position, Target.position, PositionWeight);
            Bone.rotation = Quaternion.Slerp(Bone.rotation, Target.rotation, RotationWeight);
        }
    }
}
