/*
 * A base component that hides its own GameObject while a mission runs and shows it again when one
 * ends. In Awake it subscribes either to the any-mission or to the daily-only static events of
 * DailyMissionMessageSender, chosen by m_DailyAndStoryMissions. Subclasses override the two
 * virtual handlers to react differently.
 */
using UnityEngine;

namespace DailyMission
{
    /// <summary>
    /// Получатель сообщений от DailyMissionMessageSender
    /// использовать как суперкласс
    /// </summary>
    public class DailyMissionMessageReceiver : MonoBehaviour
    {
        [SerializeField]
        bool m_DailyAndStoryMissions = true;

        void Awake()
        {
            if (m_DailyAndStoryMissions == true)
            {
                DailyMissionMessageSender.OnAnyMissionStarted += OnMissionStarted;
                DailyMissionMessageSender.OnAnyMissionEnded += OnMissionEnded;
            }
            else
            {
                DailyMissionMessageSender.OnDailyMissionStarted += OnMissionStarted;
                DailyMissionMessageSender.OnDailyMissionEnded += OnMissionEnded;
            }
        }

        /// <summary>
        /// All four events are unsubscribed whichever pair was joined; removing a handler that was
        /// never added does nothing.
        /// </summary>
        void OnDestroy()
        {
            DailyMissionMessageSender.OnDailyMissionStarted -= OnMissionStarted;
            DailyMissionMessageSender.OnDailyMissionEnded -= OnMissionEnded;

            DailyMissionMessageSender.OnAnyMissionStarted -= OnMissionStarted;
            DailyMissionMessageSender.OnAnyMissionEnded -= OnMissionEnded;
        }

        protected virtual void OnMissionStarted()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnMissionEnded()
        {
            gameObject.SetActive(true);
        }
    }
}
