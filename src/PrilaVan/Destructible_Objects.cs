/*
 * Lets scenery objects break on impact and come back later. DefaultComponents caches a GameObject
 * and its transform. DestructibleObjectOnAction records the start pose at first init and provides
 * the deactivate and revive steps. Its two subclasses break when a collision or a trigger entry
 * exceeds 4 units per second: they add a Rigidbody to fling the object and, after a four-second
 * timer, deactivate it and register it with DynamicObjectDestroyController. That controller
 * revives pooled entries whose start position is more than 100 units from the player.
 * DynamicAfterCollision separately turns an object physical when a rigidbody enters its trigger.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// TF is NonSerialized, so after deserialization only GO is filled and ReInit must run to rebuild
/// TF.
/// </summary>
[Serializable]
public class DefaultComponents
{
    public GameObject GO;
    [NonSerialized] public Transform TF;

    public DefaultComponents(MonoBehaviour script)
    {
        GO = script.gameObject;
        TF = GO.transform;
    }

    public DefaultComponents(GameObject go)
    {
        GO = go;
        TF = GO.transform;
    }

    public void ReInit(GameObject go)
    {
        GO = go;
        TF = GO.transform;
    }

    public void ReInit(MonoBehaviour script)
    {
        GO = script.gameObject;
        TF = GO.transform;
    }
}

namespace PrilaVan
{
    /// <summary>
    /// Subclasses call Init lazily on their first hit; m_IsInit keeps it one-shot.
    /// </summary>
    public abstract class DestructibleObjectOnAction : MonoBehaviour, IDestructible
    {
        [SerializeField] protected DefaultComponents Components;
        /// <summary>
        /// m_Destroyed blocks further hits until the object is revived. m_ReviveTime is set only by
        /// a real deactivation, and OnRevive requires it.
        /// </summary>
        protected bool m_Destroyed = false, m_ReviveTime = false, m_IsInit = false;

        private Vector3 m_InitPosition;
        private Quaternion m_InitRotation;

        protected Action action;

        #region PROPERTIES
        /// <summary>
        /// This is Vector3.zero until Init has run.
        /// </summary>
        Vector3 IDestructible.StartPosition
        {
            get { return m_InitPosition; }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Uses the serialized GO when one is set, otherwise this component's own object, then
        /// records the pose that OnRevive restores and that the controller's distance check reads.
        /// Subclasses call Init before scheduling the timer, so action is bound by then.
        /// </summary>
        protected void Init()
        {
            if (m_IsInit) return;

            if (Components.GO != null)
                Components.ReInit(Components.GO);
            else
                Components.ReInit(this);

            m_InitPosition = Components.TF.position;
            m_InitRotation = Components.TF.rotation;

            action = OnDeactive;
            m_IsInit = true;
        }

        #region IDestructible
        void IDestructible.Revive()
        {
            OnRevive();
        }
        #endregion

        protected virtual void OnRevive()
        {
            // Only objects that were actually deactivated get revived; a second Revive on the same
            // object does nothing until it breaks again.
            if (!m_ReviveTime) return;

            if (Components.GO != null)
            {
                Components.GO.SetActive(true);
                Components.TF.position = m_InitPosition;
                Components.TF.rotation = m_InitRotation;
            }

            m_Destroyed = false;
            m_ReviveTime = false;
        }

        protected virtual void OnDeactive()
        {
            if (Components.GO != null)
            {
                Components.GO.SetActive(false);
                m_ReviveTime = true;
            }
        }
        #endregion
    }

    public class DestructibleObjectOnCollision : DestructibleObjectOnAction
    {
        Rigidbody RB;

        #region METHODS

        private void OnCollisionEnter(Collision collision)
        {
            if (m_Destroyed) return;
            if (!m_IsInit) Init();

            Vector3 velocity = collision.relativeVelocity;
            // This is the magnitude of the relative velocity; for example, (3,0,4) gives 5, which
            // is above 4 and breaks the object.
            float speed = (float)System.Math.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z);
            if (speed > 4f)
            {
                m_Destroyed = true;
                RB = Components.GO.AddComponent<Rigidbody>();
                // The new body is thrown along the first contact normal at half the impact speed,
                // for example 5 gives 2.5.
                RB.velocity = collision.contacts[0].normal * speed * 0.5f;

                // action is bound to the virtual OnDeactive, so after 4 seconds this class's
                // override runs.
                TimerController.Instance.AddTimer(4f, action, false);
            }
        }

        protected override void OnDeactive()
        {
            // The added Rigidbody is removed before hiding, so a revived object does not carry it.
            if (RB != null)
                Destroy(RB, 0);

            base.OnDeactive();

            // final point in script!
            if (Components.GO != null)
                DynamicObjectDestroyController.Add(this);
        }
        #endregion
    }

    public class DestructibleObjectOnTriggerEnter : DestructibleObjectOnAction
    {
        Rigidbody RB;

        Rigidbody colRB;
        /// <summary>
        /// The wait object is cached and reused by DefferedDeactiveTrigger.
        /// </summary>
        YieldInstruction fixedFrame = new WaitForFixedUpdate();

        [SerializeField]Collider m_Collider;

        #region METHODS

        /// <summary>
        /// The collider is found lazily; true makes it a trigger and false a solid collider.
        /// </summary>
        public void ActiveTrigger(bool state)
        {
            if (!m_Collider) m_Collider = GetComponent<Collider>();
            if (m_Collider) m_Collider.isTrigger = state;
        }

        private void OnTriggerEnter(Collider col)
        {
            if (m_Destroyed) return;
            if (!m_IsInit) Init();

            // Only entries with a rigidbody count, and the test uses that body's own velocity
            // rather than a relative velocity.
            colRB = col.attachedRigidbody;
            if (colRB)
            {
                Vector3 velocity = colRB.velocity;
                float speed = (float)System.Math.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z);
                if (speed > 4f)
                {
                    m_Destroyed = true;
                    RB = Components.GO.AddComponent<Rigidbody>();

                    // The broken object takes on the intruder's velocity.
                    RB.velocity = velocity;

                    TimerController.Instance.AddTimer(4f, action, false);

                    // The collider becomes solid only after the next fixed update.
                    StartCoroutine(DefferedDeactiveTrigger());
                }
                else
                {
                    // A slow rigidbody turns the collider solid, so that body bumps against the
                    // object instead of breaking it.
                    ActiveTrigger(false);
                }
            }
        }

        IEnumerator DefferedDeactiveTrigger()
        {
            yield return fixedFrame;

            ActiveTrigger(false);
        }

        /// <summary>
        /// The collider is made a trigger again and any pending DefferedDeactiveTrigger is stopped
        /// before the base class restores the pose.
        /// </summary>
        protected override void OnRevive()
        {
            ActiveTrigger(true);
            StopAllCoroutines();
            base.OnRevive();
        }

        protected override void OnDeactive()
        {
            if (RB != null)
                Destroy(RB, 0);
            base.OnDeactive();

            // final point in script!
            if (Components.GO != null)
                DynamicObjectDestroyController.Add(this);
        }
        #endregion
    }

    /// <summary>
    /// On the first rigidbody that enters its trigger, it adds its own Rigidbody with that body's
    /// velocity and registers in the controller's second pool; isDynamic makes this one-shot.
    /// </summary>
    public class DynamicAfterCollision : MonoBehaviour
    {
        private Rigidbody m_RB;
        private Transform m_TF;
        private Collider m_Collider;
        private bool isDynamic;
        private bool isDeferredAction;

        #region METHODS

        private void OnTriggerEnter(Collider col)
        {
            if (isDynamic) return;
            Rigidbody rb = col.attachedRigidbody;
            if (rb == null) return;
            isDynamic = true;
            if (m_Collider == null) m_Collider = GetComponent<Collider>();

            if (m_RB == null) m_RB = gameObject.AddComponent<Rigidbody>();
            DynamicObjectDestroyController.AddTest(this);
            m_RB.velocity = rb.velocity;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!isDynamic) return;

        }

        /// <summary>
        /// m_RB and m_Collider are set only in OnTriggerEnter, so this must run after that. Every
        /// call makes the collider solid; from the second call on, it also turns gravity off while
        /// the body sleeps.
        /// </summary>
        public void DeferredAction()
        {
            if (isDeferredAction && m_RB.IsSleeping()) m_RB.useGravity = false;
            isDeferredAction = true;
            m_Collider.isTrigger = false;
        }
        #endregion
    }

    public class DynamicObjectDestroyController : MonoSingleton<DynamicObjectDestroyController>
    {
        /// <summary>
        /// This is a squared distance, so 10000 means 100 units.
        /// </summary>
        private const int sqrDist = 10000;
        private IDestructible broken;

        List<IDestructible> m_Pool = new List<IDestructible>(200);
        MasterTimer m_TimerToRevive = new MasterTimer(1f, 1f, 1f);
        #region METHODS
        public static void Add(IDestructible item)
        {
            // When Can is false, the item is not tracked at all.
            if (MonoSingleton<DynamicObjectDestroyController>.Can)
                MonoSingleton<DynamicObjectDestroyController>.I.m_Pool.Add(item);
        }

        private void Update()
        {
            if (m_Pool.Count == 0) return;
            // The pool is scanned only when the timer fires, not on every frame.
            if (m_TimerToRevive.ImprovedTick())
            {
                Vector3 player = Player.CurrentObjectPlayerControl.position;
                float testSqrDist;
                Vector3 startPosition;
                // Entries stay in the pool after a revive; OnRevive's m_ReviveTime guard makes
                // repeated Revive calls do nothing.
                for (int i = m_Pool.Count - 1; i >= 0; --i)
                {
                    broken = m_Pool[i];

                    startPosition = broken.StartPosition;
                    // Example: a player at (60,0,80) and a start at the origin give 3600 + 6400 =
                    // 10000, which is not above sqrDist, so there is no revive; any farther and
                    // the object comes back.
                    testSqrDist = (player.x - startPosition.x) * (player.x - startPosition.x) +
                        (player.y - startPosition.y) * (player.y - startPosition.y) +
                        (player.z - startPosition.z) * (player.z - startPosition.z);

                    if (testSqrDist > sqrDist)
                    {
                        broken.Revive();
                    }
                }
            }
        }

        #endregion

        #region POWER RELATED CODE
        List<DynamicAfterCollision> m_Pool2 = new List<DynamicAfterCollision>(200);

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// Like Add, this does nothing when the singleton cannot be reached.
        /// </summary>
        public static void AddTest(DynamicAfterCollision col)
        {
            if (MonoSingleton<DynamicObjectDestroyController>.Can)
                MonoSingleton<DynamicObjectDestroyController>.m_I.m_Pool2.Add(col);
        }
        #endregion
    }
}
