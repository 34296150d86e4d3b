/*
 * Base for mission waypoint tasks, plus FuncEvent, a serialized reference to a bool method on a
 * component that is resolved by reflection. InitConditions turns the two FuncEvents into Condition
 * and FailedCondition and hooks the activation and deactivation events to their UnityEvents.
 * Subclasses call InitConditions in Awake, then in Check test FailedCondition before Condition.
 * Acivate relies on that hook, since OnActivation has no default handler.
 */
using System;
using UnityEngine;
using Events = UnityEngine.Events;
namespace PrilaVan
{
    /// <summary>
    /// Script names a component type on Target, passed to Type.GetType, and Event names a public
    /// instance method declared on that type. To bind as Func&lt;bool&gt;, the method must take no
    /// arguments and return bool.
    /// </summary>
    [System.Serializable]
    public class FuncEvent
    {
        [SerializeField] private GameObject Target;
        [SerializeField] private string Script;
        [SerializeField] private string Event;

        private bool isInit;
        private Func<bool> Delegate;

        /// <summary>
        /// With no Target, a new constant lambda returning empty is built on each call. Otherwise
        /// the delegate is resolved once and cached, so the empty passed on that first call stays
        /// the fallback for good.
        /// </summary>
        public Func<bool> GetFunc(bool empty)
        {
            if (Target == null)
                return () => empty;

            if (!isInit)
                Init(empty);

            return Delegate;
        }
        private bool Empty() => true;

        private void Init(bool defaultValue)
        {
            if (Target == null)
            {
                isInit = true;
                return;
            }

            isInit = true;

            GameObject go = Target;
            Type type = Type.GetType(Script);
            var t = go.GetComponent(type);

            // DeclaredOnly skips inherited methods, so Event must be declared on the Script type
            // itself. The first method with a matching name is bound.
            var methods = type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (methods != null)
            {
                for (int i = 0; i < methods.Length; i++)
                {
                    if (methods[i].Name == Event)
                    {
                        Func<bool> del = (Func<bool>)System.Delegate.CreateDelegate(typeof(Func<bool>), t, methods[i]);
                        Delegate = del;
                        return;
                    }
                }
            }
            Delegate = () => defaultValue;
        }
    }
    public abstract class SimpleWaypoint : MonoBehaviour, IWaypointTask<Func<bool>>
    {
        [ShowDelegate("Condition", true)]
        public FuncEvent m_Condition;

        [ShowDelegate("ConditionFailed", true)]
        public FuncEvent m_ConditionFailed;
        
        public event WaypointEvent OnActivation;
        /// <summary>
        /// Only OnDeactivation starts with an empty handler, so Deactivate works even before
        /// InitConditions.
        /// </summary>
        public event WaypointEvent OnDeactivation = delegate { };
        public event WaypointEvent OnFailed;

        [SerializeField]
        private WaypointSpeed m_Speed = WaypointSpeed.Full;

        public Events.UnityEvent m_OnActivation;
        public Events.UnityEvent m_OnDeactivation;

        public Func<bool> Condition { get; set; }
        public Func<bool> FailedCondition { get; set; }
        [SerializeField] [Tooltip("Check Conditions timer")] protected float m_Timer;
        [SerializeField] private bool m_SpeedPriority = false;
        [SerializeField] [Tooltip("Special tasks for returning from whole mission")]
        private bool m_ImportantTask = false;

        /// <summary>
        /// These flags make m_OnActivation and m_OnDeactivation fire at most once. Only
        /// SetActivateToFalse re-arms activation, and no member re-arms deactivation.
        /// </summary>
        private bool m_IsActivated;
        private bool m_IsDeactivated;

        public abstract Transform Target();

        public virtual void SetTarget(Transform target) { }

        public virtual void Acivate()
        {
            OnActivation();
        }

        public virtual void Deactivate()
        {
            OnDeactivation();
        }

        public virtual void Failed()
        {
            OnFailed();
        }

        public float Timer()
        {
            return m_Timer;
        }

        public WaypointSpeed Speed()
        {
            return m_Speed;
        }

        public bool SpeedPiority()
        {
            return m_SpeedPriority;
        }
    

        public abstract void Check(IData data = null);

        protected virtual void InitConditions()
        {
            // A missing Target means the condition is always met and the task never fails, so a
            // waypoint without conditions activates on its first qualifying Check.
            Condition = m_Condition.GetFunc(true);
            FailedCondition = m_ConditionFailed.GetFunc(false);

            // Acivate may run on every passing Check, and the flag collapses those calls into one
            // UnityEvent invocation. Example: three passing checks invoke m_OnActivation once,
            // while other OnActivation subscribers see all three.
            OnActivation += () =>
            {
                if (!m_IsActivated)
                {
                    m_IsActivated = true;
                    m_OnActivation.Invoke();
                }
            };
            OnDeactivation += () => 
            {
                if(!m_IsDeactivated)
                {
                    m_IsDeactivated = true;
                    m_OnDeactivation.Invoke();
                }
            };
        }

        public bool IsActivated()
        {
            return m_IsActivated;
        }

        public bool IsImportant()
        {
            return m_ImportantTask;
        }

        public void SetActivateToFalse()
        {
            m_IsActivated = false;
        }
    }
}
