/*
 * Rotates a spine bone and a chest bone so that the forward axis of AimTransform points at the
 * world point IKPosition. SetAnimator must run before ManualUpdate, because it copies the
 * serialized Spine and Chest references into the runtime fields that ManualUpdate rotates. Each
 * pass measures the rotation from AimTransform's forward axis to the target and turns the spine by
 * it. It then measures again and turns the chest, and three passes run per call. The update timing
 * is fixed to LateUpdate, and the reset and end-of-move hooks hold no state.
 */
using System;
using UnityEngine;

namespace AnimationIK
{
    [Serializable]
    public class IKAim : IWrapperIK
    {
        [NonSerialized]
        public Vector3 IKPosition;

        [Range(0f, 1f)]
        public float IKPositionWeight = 1f;

        [SerializeField]
        private Transform Spine;

        [SerializeField]
        private Transform Chest;

        /// <summary>
        /// Its forward (+Z) axis is the one being aimed; when it is null, nothing is rotated.
        /// </summary>
        public Transform AimTransform;

        [NonSerialized]
        private TypeUpdate typeUpdate = TypeUpdate.LateUpdate;

        /// <summary>
        /// Runtime copies filled by SetAnimator; until then they are null.
        /// </summary>
        [NonSerialized]
        private Transform spine;

        [NonSerialized]
        private Transform chest;

        /// <summary>
        /// Scratch values that ManualUpdate overwrites on every pass.
        /// </summary>
        [NonSerialized]
        private Quaternion qua;

        [NonSerialized]
        private Quaternion qua2;

        [NonSerialized]
        private Quaternion rotationOffset;

        [NonSerialized]
        private Vector3 aimDir;

        [NonSerialized]
        private Vector3 result;

        public TypeUpdate GetTypeUpdate
        {
            get
            {
                return this.typeUpdate;
            }
        }

        public bool IsEndMove
        {
            get
            {
                return true;
            }
        }

        public void SetAnimator(Animator anim)
        {
            this.spine = this.Spine;
            this.chest = this.Chest;
        }

        public void Reset()
        {
        }

        public void ManualUpdate()
        {
            if (this.IKPositionWeight <= 0f)
            {
                return;
            }
            if (this.AimTransform == null)
            {
                return;
            }
            // AimTransform is read again after each bone turns, so if it moves with those bones,
            // the next measurement starts from its new pose.
            for (int i = 0; i < 3; i++)
            {
                this.aimDir = this.AimTransform.position;
                this.aimDir.x = this.IKPosition.x - this.aimDir.x;
                this.aimDir.y = this.IKPosition.y - this.aimDir.y;
                this.aimDir.z = this.IKPosition.z - this.aimDir.z;
                this.qua = this.AimTransform.rotation;
                // Rotates the unit vector (0,0,1) by the quaternion, which gives AimTransform's
                // forward axis; for the identity (0,0,0,1) it yields (0,0,1).
                this.result.x = this.qua.x * (this.qua.z + this.qua.z) + this.qua.w * (this.qua.y + this.qua.y);
                this.result.y = this.qua.y * (this.qua.z + this.qua.z) - this.qua.w * (this.qua.x + this.qua.x);
                this.result.z = 1f - (this.qua.x * (this.qua.x + this.qua.x) + this.qua.y * (this.qua.y + this.qua.y));
                // rotationOffset is the shortest rotation that takes that forward axis onto the
                // direction to the target.
                this.rotationOffset = Quaternion.FromToRotation(this.result, this.aimDir);
                this.qua = this.spine.rotation;
                // Hamilton product rotationOffset * spine.rotation, which applies the offset in
                // world space on top of the spine's current rotation, with each component
                // multiplied by 0.5.
                this.qua2.x = (this.rotationOffset.w * this.qua.x + this.rotationOffset.x * this.qua.w + this.rotationOffset.y * this.qua.z - this.rotationOffset.z * this.qua.y) * 0.5f;
                this.qua2.y = (this.rotationOffset.w * this.qua.y + this.rotationOffset.y * this.qua.w + this.rotationOffset.z * this.qua.x - this.rotationOffset.x * this.qua.z) * 0.5f;
                this.qua2.z = (this.rotationOffset.w * this.qua.z + this.rotationOffset.z * this.qua.w + this.rotationOffset.x * this.qua.y - this.rotationOffset.y * this.qua.x) * 0.5f;
                this.qua2.w = (this.rotationOffset.w * this.qua.w - this.rotationOffset.x * this.qua.x - this.rotationOffset.y * this.qua.y - this.rotationOffset.z * this.qua.z) * 0.5f;
                this.spine.rotation = this.qua2;
                this.aimDir = this.AimTransform.position;
                this.aimDir.x = this.IKPosition.x - this.aimDir.x;
                this.aimDir.y = this.IKPosition.y - this.aimDir.y;
                this.aimDir.z = this.IKPosition.z - this.aimDir.z;
                this.qua = this.AimTransform.rotation;
                this.result.x = this.qua.x * (this.qua.z + this.qua.z) + this.qua.w * (this.qua.y + this.qua.y);
                this.result.y = this.qua.y * (this.qua.z + this.qua.z) - this.qua.w * (this.qua.x + this.qua.x);
                this.result.z = 1f - (this.qua.x * (this.qua.x + this.qua.x) + this.qua.y * (this.qua.y + this.qua.y));
                this.rotationOffset = Quaternion.FromToRotation(this.result, this.aimDir);
                this.qua = this.chest.rotation;
                // The same product for the chest, without the 0.5 factor, after the forward axis
                // has been measured again from the pose left by the spine turn.
                this.qua2.x = this.rotationOffset.w * this.qua.x + this.rotationOffset.x * this.qua.w + this.rotationOffset.y * this.qua.z - this.rotationOffset.z * this.qua.y;
                this.qua2.y = this.rotationOffset.w * this.qua.y + this.rotationOffset.y * this.qua.w + this.rotationOffset.z * this.qua.x - this.rotationOffset.x * this.qua.z;
                this.qua2.z = this.rotationOffset.w * this.qua.z + this.rotationOffset.z * this.qua.w + this.rotationOffset.x * this.qua.y - this.rotationOffset.y * this.qua.x;
                this.qua2.w = this.rotationOffset.w * this.qua.w - this.rotationOffset.x * this.qua.x - this.rotationOffset.y * this.qua.y - this.rotationOffset.z * this.qua.z;
                this.chest.rotation = this.qua2;
            }
        }
    }
}
