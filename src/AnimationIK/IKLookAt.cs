using System;
using UnityEngine;

namespace AnimationIK
{
    /// <summary>
    /// Head look: while LookOn the head turns toward Target by Weight. Clamp limits the turn away
    /// from the body's forward: 0 leaves it free, 0.5 allows 90 degrees, 1 holds the head still.
    /// </summary>
    [Serializable]
    public class IKLookAt : IWrapperIK
    {
        [NonSerialized]
        public bool LookOn;

        [NonSerialized]
        public Transform Target;

        [NonSerialized]
        public float Weight;

        [NonSerialized]
        public float Clamp = 0.5f;

        [NonSerialized]
        private Transform head;

        [NonSerialized]
        private Transform body;

        public TypeUpdate GetTypeUpdate
        {
            get { return TypeUpdate.LateUpdate; }
        }

        public void SetAnimator(Animator anim)
        {
            body = anim.transform;
            head = anim.GetBoneTransform(HumanBodyBones.Head);
        }

        /// <summary>
        /// Stops looking and forgets the target.
        /// </summary>
        public void Reset()
        {
            LookOn = false;
            Target = null;
            Weight = 0f;
            Clamp = 0.5f;
        }

        public void ManualUpdate()
        {
            if (!LookOn || Target == null || head == null || Weight <= 0f)
            {
                return;
            }
            Vector3 forward = body.forward;
            Vector3 dir = Target.position - head.position;
            if (dir.sqrMagnitude < 0.00001f)
            {
                return;
            }
            // The turn from the body's forward to the target, cut to the largest angle Clamp allows.
            Quaternion turn = Quaternion.RotateTowards(Quaternion.identity,
                                                       Quaternion.FromToRotation(forward, dir),
                                                       180f * (1f - Mathf.Clamp01(Clamp)));
            head.rotation = Quaternion.Slerp(head.rotation, turn * head.rotation, Weight);
        }
    }
}
