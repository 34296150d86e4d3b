using UnityEngine;
using System;

namespace DailyMission
{
    /// <summary>
    /// посылает сообщения если начинается или заканчивается ежедневное задание
    /// или любое задание. Сообщает всем кто подписан (DailyMissionMessageReceiver)
    /// </summary>
    public class DailyMissionMessageSender : MonoBehaviour
    {
        public static event Action OnDailyMissionStarted;
        public static event Action OnDailyMissionEnded;

        public static event Action OnAnyMissionStarted;
        public static event Action OnAnyMissionEnded;

        #region static

        /// <summary>
        /// bug: Последним срабатывает сообщение об удалении от более старого объекта
        /// </summary>
        static int m_CountCreate = 0;
        /// <summary>
        /// Depth of nested daily starts. End events fire only when it returns to 0.
        /// </summary>
        static int m_StartingCount = 0;

        public static void StoryMissionStarted()
        {
            if (OnAnyMissionStarted != null)
                OnAnyMissionStarted();
        }
        
        public static void StoryMissionEnded()
        {
            if (OnAnyMissionEnded != null)
                OnAnyMissionEnded();
        }

        /// <summary>
        /// подает сигнал о запуске миссии
        /// если будут вызваны подряд несколько раз ивенты начала начнут триггерить при старте последней
        /// а заканчивать при окончании первой
        /// </summary>
        public static void DailyMissionStarted()
        {
            // Start events fire on every call, while end events fire only for the outermost end.
            // For example, two starts followed by one end leave the count at 1 and raise nothing.
            m_StartingCount++;
            if (OnDailyMissionStarted != null)
                OnDailyMissionStarted();
            if (OnAnyMissionStarted != null)
                OnAnyMissionStarted();
        }

        /// <summary>
        /// подает сигнал об окончании миссии
        /// если будут вызваны подряд несколько раз ивенты
        /// начала начнут триггерить при старте последней
        /// а заканчивать при окончании первой
        /// исправлено - только первый вызов запускает ивент
        /// </summary>
        public static void DailyMissionEnded()
        {
            m_StartingCount--;
            // Exactly 0 is required. An unmatched end drives the count negative, and later end
            // events stop firing until the counter is reset.
            if (m_StartingCount == 0)
            {
                if (OnDailyMissionEnded != null)
                    OnDailyMissionEnded();
                if (OnAnyMissionEnded != null)
                    OnAnyMissionEnded();
            }
        }
        #endregion
        void Awake()
        {
            MiniKostilMissionController.StartMission += MainMissionStarted;
            MiniKostilMissionController.FailMission += MainMissionFailed;
            MiniKostilMissionController.CompleteMission += MainMissionComplete;
            m_CountCreate++;
        }

        void OnDestroy()
        {
            MiniKostilMissionController.StartMission -= MainMissionStarted;
            MiniKostilMissionController.FailMission -= MainMissionFailed;
            MiniKostilMissionController.CompleteMission -= MainMissionComplete;

            m_CountCreate--;
            // The counter and the static subscribers are reset only when the last sender is gone,
            // so an older sender destroyed after a new one keeps the new receivers' handlers.
            if (m_CountCreate <= 0)
            {
                OnAnyMissionEnded = null;
                OnAnyMissionStarted = null;
                OnDailyMissionEnded = null;
                OnDailyMissionStarted = null;
                m_CountCreate = 0;
                m_StartingCount = 0;
            }
        }

        void MainMissionStarted(string id)
        {
            // Main missions go only to the "any" events and leave m_StartingCount untouched.
            if (OnAnyMissionStarted != null)
                OnAnyMissionStarted();
        }

        void MainMissionComplete(string id)
        {
            if (OnAnyMissionEnded != null)
                OnAnyMissionEnded();
        }

        void MainMissionFailed(string id)
        {
            if (OnAnyMissionEnded != null)
                OnAnyMissionEnded();
        }
    }
}
