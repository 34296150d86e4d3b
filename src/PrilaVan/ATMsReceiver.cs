using UnityEngine;
using System;

namespace PrilaVan
{
    /// <summary>
    /// Основной класс для банкоматов и банков (логика и реализация)
    /// </summary>
    public class ATMsReceiver : MonoBehaviour, IExternalSpecialObjectRegistration    // реализация одного банкомата в зависимости от состояния глобального контроллера
    {
        private string m_ID;

        [SerializeField]
        private GameObject m_ScreenAvailable;                 // если состояние Available, эта игра должна быть активной
        [SerializeField]
        private GameObject m_ScreenUnavailable;               // если состояние Unavailable (либо любое другое), эта игра должна быть активной (всегда)
        [SerializeField]
        private TriggerZone m_TriggerZone;                    // того что будем вкюлючать в зависимости от состояния ( если Available - работа)
        [SerializeField]
        private Sprite m_ActiveIcon;
        [SerializeField]
        private Sprite m_DeactiveIcon;
        [SerializeField]
        private Transform m_UIPoint;         

        private GameObject m_ThisGO;

        private GameMaps.MappedObject m_MappedObject;

        private int m_InControllerID;
        private Action<int> m_OnEnter;

        // все основные поля обязательны 
        // 1). ScreenAvailable - экран (кал.объект), который будет показан при состоянии Available
        // 2). ScreenUnavailable - экран (кал.объект), который будет показан при состоянии Unavailable
        // 3). TriggerZone - тот объект, который будет запускать на определенной стадии сигнализацию

        private void Awake()
        {
            m_TriggerZone.Enter += OnEnter;

            m_ThisGO = gameObject;
            m_MappedObject = m_ThisGO.GetComponent<GameMaps.MappedObject>();

            SetNewState(ATMState.Unavailable);     
        }

        private void Start()
        {
            // The trigger zone is active only in the Available state, so entering is possible only
            // then.
            m_InControllerID = ATMsController.RegisterNewATM(m_ID, this, out m_OnEnter);
        }

        private void OnDestroy()
        {
            m_TriggerZone.Enter -= OnEnter;
        }

        public void SetID(string id)
        {
            m_ID = id;
        }

        private void OnEnter()
        {
            if(m_OnEnter!=null)
                m_OnEnter(m_InControllerID);
        }

        public Transform GetUIPoint()
        {
            return m_UIPoint;
        }

        public void SetNewState(ATMState state)       // меняет состояние банкомата в зависимости от состояния
        {
            SetIconMappedObject(state == ATMState.Available);

            if (m_ScreenAvailable != null)
                m_ScreenAvailable.SetActive(state == ATMState.Available);

            if (m_TriggerZone != null)
                m_TriggerZone.gameObject.SetActive(state == ATMState.Available);

            // In Expectation both screens are hidden.
            if (m_ScreenUnavailable != null)
                m_ScreenUnavailable.SetActive(state == ATMState.Unavailable);
        }

        /// <summary>
        /// Starts true so the first call, with Unavailable from Awake, applies the inactive icon.
        /// </summary>
        private bool m_CurrentIconActive = true;

        private void SetIconMappedObject(bool active)
        {
            if (m_CurrentIconActive != active)
            {
                if(m_MappedObject!=null)
                {
                    m_MappedObject.Sprite = active ? m_ActiveIcon : m_DeactiveIcon;
                    // Toggling the component makes it pick up the new sprite.
                    m_MappedObject.enabled = false;
                    m_MappedObject.enabled = true;
                }

                m_CurrentIconActive = active;
            }
        }
    }
}
