/*
 * Turns renderers off when they are farther from a target than a per-entry squared distance, and
 * back on when they come within it. Two sets are checked. The serialized objs array always uses
 * each entry's StaticPosition. A static list is filled at runtime through Register, and its
 * non-static entries copy their transform position before each check. Update reads the target
 * position once and does nothing more until the target has moved more than maxDistOptimise since
 * the last processed position; then both sets are tested. ChangeDistance recomputes every entry's
 * CurSqrDist threshold and calls Update at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OptimizeOnDistance
{
    public class DisableRenderOnDistance : MonoSingleton<DisableRenderOnDistance>
    {
        /// <summary>
        /// Selects how CurSqrDist is derived from SqrDistance (0, 1 or 2, see ChangeDistance); it
        /// is stored so InitDistanceEarlyRegisters can apply the same rule to objs.
        /// </summary>
        int changeDistanceState;
        /// <summary>
        /// не менять размер массива динамически а то disController сильно тормозить будет!
        /// </summary>
        [HideInInspector]
        [SerializeField]
        RenderData[] objs;
        /// <summary>
        /// Highest objs index left to the one-by-one tail loop of UpdateRegisterEarly; every index
        /// above it goes through the ten-at-a-time blocks.
        /// </summary>
        int remainsObjs;
        /// <summary>
        /// Index the early pass starts from, the last element of objs; an empty array makes it -1,
        /// and UpdateRegisterEarly then returns at once.
        /// </summary>
        int beginIndex;
        #region UD_Variables
        /// <summary>
        /// Explicit target; while it is null, the Target property falls back to the player.
        /// </summary>
        private Transform m_Target;
        Vector3 targetPos;
        /// <summary>
        /// Scratch reference reused by every loop in this class; it holds no meaning between calls.
        /// </summary>
        RenderData currentRod;
        /// <summary>
        /// Set by Update from the target position before either pass runs; both passes read x, y
        /// and z instead of taking a parameter.
        /// </summary>
        float x;
        float y;
        float z;
        #endregion

        #region StaticFucnAdd
        /// <summary>
        /// Static, so every instance shares it and its entries stay until Destroy clears it; 200
        /// slots are reserved up front.
        /// </summary>
        static List<RenderData> listRegisters = new List<RenderData>(200);
        #endregion
        #region for +20.000 fps
        /// <summary>
        /// Target position at the last pass that got past the movement check in Update.
        /// </summary>
        private Vector3 lastTargetPos;
        [SerializeField]
        private float maxDistOptimise = 3f;

        /// <summary>
        /// Factor set by ChangeDistance: the square root of the input for state 1 (1 for
        /// non-positive input), the input squared for state 2, otherwise 1.
        /// </summary>
        float multiplier = 1;
        #endregion

        /// <summary>
        /// State 0 restores each SqrDistance. State 1 multiplies it by the square root of
        /// _multiplier, so _multiplier = 16 turns 100 into 400 and a 10-unit range into a 20-unit
        /// range. State 2 ignores SqrDistance and gives every entry _multiplier squared, so 30
        /// becomes a 30-unit range for all entries.
        /// </summary>
        public void ChangeDistance(int state, float _multiplier = 1)
        {
            if (state == 1)
            {
                // Non-positive input falls back to 1, which also keeps Math.Sqrt from returning
                // NaN for a negative value.
                if (_multiplier <= 0)
                {
                    multiplier = 1;
                }
                else
                {
                    multiplier = (float)Math.Sqrt(_multiplier);
                }
            }
            else if (state == 2)
            {
                multiplier = _multiplier * _multiplier;
                if (multiplier < 0)
                {
                    multiplier = float.MaxValue;
                }
            }
            else
            {
                multiplier = 1;
            }


            this.changeDistanceState = state;
            InitDistanceEarlyRegisters();

            // Runtime-registered entries get the same rule as objs; entries registered afterwards
            // keep whatever CurSqrDist they already hold.
            for (int i = listRegisters.Count - 1; i >= 0; i--)
            {
                currentRod = listRegisters[i];

                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance :
                    (changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier);
            }
            // Update still returns early if the target has moved no more than maxDistOptimise
            // since the last pass, so the new thresholds take effect once a pass gets past that
            // check.
            Update();

        }

        void InitDistanceEarlyRegisters()
        {
            for (int i = objs.Length - 1; i >= 0; i--)
            {
                currentRod = objs[i];

                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance :
                    (changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier);
            }
        }

        /// <summary>
        /// The split points are fixed here from objs.Length, and CurSqrDist is set with the current
        /// state, which is 0 unless ChangeDistance ran first.
        /// </summary>
        void Start()
        {
            // move backword for 10 after frame
            int blockCount = objs.Length / 10;

            // Indices above remainsObjs are handled ten at a time by the unrolled loop. E.g. 25
            // objects: blockCount = 2, remainsObjs = 4, so 24..5 go in two blocks of ten and 4..0
            // singly.
            remainsObjs = objs.Length - 10 * blockCount - 1;

            beginIndex = objs.Length - 1;

            // init
            InitDistanceEarlyRegisters();
        }
        /// <summary>
        /// Unity's null check also treats a destroyed Transform as null, so a destroyed target
        /// falls back to Player.CurrentObjectPlayerControl.
        /// </summary>
        public Transform Target { get { return m_Target == null ? Player.CurrentObjectPlayerControl : m_Target; } set { m_Target = value; } }
        /// <summary>
        /// If both the explicit target and the player control object are null, Player.Info.TF
        /// supplies the position.
        /// </summary>
        private Vector3 TargetPos
        {
            get
            {
                var target = Target;
                return target == null ? Player.Info.TF.position : target.position;
            }
        }
        #region Register
        /// <summary>
        /// Null is ignored. Adding does not check for duplicates and removing drops only the first
        /// match, so an entry registered twice is checked twice per pass until it is removed twice.
        /// </summary>
        public static void Register(RenderData rData, bool state)
        {
            if (rData == null) return;

            if (state)
            {
                listRegisters.Add(rData);
            }
            else
            {
                var index = listRegisters.IndexOf(rData);
                if (index != -1)
                {
                    listRegisters.RemoveAt(index);
                }
            }
        }
        #endregion

        #region UD

        /// <summary>
        /// Empties the shared static list, dropping every runtime registration at once.
        /// </summary>
        protected override void Destroy()
        {
            listRegisters.Clear();
        }
        void Update()
        {
            targetPos = TargetPos;

            x = targetPos.x;
            y = targetPos.y;
            z = targetPos.z;

            // The squared comparison avoids a square root. With maxDistOptimise = 3, a 2-unit move
            // gives 4 <= 9 and skips the frame, while a 4-unit move gives 16 > 9 and runs both
            // passes.
            if
                (
                (
                (lastTargetPos.x - x) * (lastTargetPos.x - x) +
                (lastTargetPos.y - y) * (lastTargetPos.y - y) +
                (lastTargetPos.z - z) * (lastTargetPos.z - z)
                ) <= maxDistOptimise * maxDistOptimise
                )
            {

                return;
            }

            // Stored only when a pass runs, so slow drift adds up across frames until it exceeds
            // maxDistOptimise; moving non-static entries are likewise rechecked only on those
            // frames.
            lastTargetPos.x = x;
            lastTargetPos.y = y;
            lastTargetPos.z = z;
            UpdateRegisterEarly();
            UpdateRegisterRealTime();

        }
        /// <summary>
        /// Checks runtime-registered entries; unlike the early pass, this one can follow moving
        /// objects.
        /// </summary>
        void UpdateRegisterRealTime()
        {
            for (int i = listRegisters.Count - 1; i >= 0; i--)
            {
                currentRod = listRegisters[i];

                // Non-static entries copy their current position; tf is NonSerialized and not set
                // in this class, so registering code must assign it.
                if (!currentRod.IsStatic)
                {
                    currentRod.StaticPosition = currentRod.tf.position;
                }

                // Strictly greater hides the renderer; an entry exactly at its threshold stays
                // visible.
                if
                    (
                    (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                    (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                    (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                    > currentRod.CurSqrDist

                    )
                {

                    // isRenderer mirrors the last written state, so Renderer.enabled is written
                    // only on a change, not on every pass.
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.enabled = false;
                    }

                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checks objs using StaticPosition only: ten entries per loop iteration, then the rest one
        /// at a time. With 20 entries remainsObjs is -1, so the blocks cover 19..10 and 9..0 and
        /// the tail loop does not run.
        /// </summary>
        void UpdateRegisterEarly()
        {
            if (beginIndex == -1) return;
            int index = beginIndex;

            // With fewer than ten entries, remainsObjs equals beginIndex, so every entry goes
            // through the tail loop.
            if (objs.Length >= 10)
            {
                // beginIndex minus remainsObjs is always a multiple of ten, so each block stops
                // exactly at remainsObjs and never indexes below 0.
                while (index > remainsObjs)
                {
                    currentRod = objs[index];
                    index--;

                    // The same visibility test appears ten times here, once in the tail loop and
                    // once in UpdateRegisterRealTime; a change to the rule has to be made in every
                    // copy.
                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index];
                    index--;

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }


                    currentRod = objs[index];
                    index--;

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index];
                    index--;

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    // objs[index--] reads the current index and then decrements it, the same as
                    // the two-line form above.
                    currentRod = objs[index-- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index -- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index -- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index -- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index -- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }

                    currentRod = objs[index -- ];

                    if
                        (
                        (currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) +
                        (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) +
                        (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)
                        > currentRod.CurSqrDist

                        )
                    {

                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }

                    }
                    else
                    {
                        if (currentRod.isRenderer == 0)
                        {
                            currentRod.isRenderer = 1;
                            currentRod.enabled = true;
                        }
                    }
                }
            }

            // Indices from remainsObjs down to 0, one at a time; a remainsObjs of -1 skips this
            // loop.
            index = remainsObjs;
            while (index >= 0)
            {
                currentRod = objs[index-- ];
                if
                    (
                    (x - currentRod.StaticPosition.x) * (x - currentRod.StaticPosition.x)+
                    (y - currentRod.StaticPosition.y) * (y - currentRod.StaticPosition.y)+
                    (z - currentRod.StaticPosition.z) * (z - currentRod.StaticPosition.z)
                    > currentRod.CurSqrDist

                    )
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.enabled = false;
                        currentRod.isRenderer = 0;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.enabled = true;
                        currentRod.isRenderer = 1;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One culled entry: a main renderer, optional extra renderers toggled with it, its position
    /// and its distance thresholds.
    /// </summary>
    [Serializable]
    public class RenderData
    {
        public Renderer Renderer;

        public GameObject GO;

        public bool AdditionalRendersFromChilds = false;
        [HideInInspector]
        public Renderer[] AdditionalRenderers = null;

        /// <summary>
        /// True by default, so only the main renderer is toggled until SetAdditionalRenderers
        /// receives a non-empty array.
        /// </summary>
        public bool IgnoreAdditional = true;
        /// <summary>
        /// переключатель типа ИСТИНА ЛОЖЬ
        /// Не изменять эту переменную самому!!! Никогда!!!
        /// </summary>
        public byte isRenderer;
       
        /// <summary>
        /// Position used for the distance test; objs entries keep it fixed, and non-static
        /// registered entries have it overwritten from tf on each pass.
        /// </summary>
        public Vector3 StaticPosition;
        /// <summary>
        /// ЛУЧШЕ ТОЛЬКО КОПИРОВАТЬ ВМЕСТО НОВОГО ЗАДАНИЯ МАССИВА И КОПИРОВАНИЯ В НЕГО ТАКИМ СПОСОБОМ:
        /// System.Array.Copy(rends, AdditionalRenderers, rends.Length);
        /// </summary>
        public void SetAdditionalRenderers(Renderer[] rends)
        {
            // A null or empty array only sets IgnoreAdditional; any previous AdditionalRenderers
            // array is left in place but is no longer toggled.
            IgnoreAdditional = (rends == null || rends.Length == 0);

            if (!IgnoreAdditional)
            {
                // A new array receives the references, so later changes to the caller's array do
                // not affect which renderers are toggled.
                AdditionalRenderers = new Renderer[rends.Length];
                System.Array.Copy(rends, AdditionalRenderers, rends.Length);
            }
        }
        /// <summary>
        /// The getter reads only the main renderer; the setter also writes every additional
        /// renderer unless IgnoreAdditional is set.
        /// </summary>
        public bool enabled
        {
            get 
            {
                return Renderer.enabled;
            }
            set
            {
                Renderer.enabled = value;
                if (IgnoreAdditional) return;
                for (int i = 0; i < AdditionalRenderers.Length; i++)
                {
                    AdditionalRenderers[i].enabled = value;
                }
            }
        }

        /// <summary>
        /// Base squared range; a range of 10 units is stored as 100.
        /// </summary>
        public float SqrDistance;
        /// <summary>
        /// Read only by the runtime pass; objs entries use StaticPosition whatever this holds.
        /// </summary>
        public bool IsStatic;

        /// <summary>
        /// кэшированные трансформы
        /// </summary>
        [NonSerialized]
        public Transform tf;

        /// <summary>
        /// Threshold the passes compare against, derived from SqrDistance by ChangeDistance and
        /// InitDistanceEarlyRegisters.
        /// </summary>
        public float CurSqrDist;

    }
}
