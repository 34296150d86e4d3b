using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Base of every story, tutorial and daily mission. StartMission begins the waypoint tasks of
    /// m_Tasks in list order; the subclass checks the current one on each tick of m_CheckTimer
    /// (period: the task's Timer()), and GetCurrentTarget moves past tasks that have activated. When
    /// the last one has passed, or a task fails, or the player dies, the mission ends through
    /// OnCompleteMission, which subclasses and the SubMission that holds them also invoke and
    /// subscribe to.
    /// </summary>
    public class IMission : MonoBehaviour
    {
        [SerializeField]
        protected List<SimpleWaypoint> m_Tasks = new List<SimpleWaypoint>();

        /// <summary>
        /// Null until StartMission; fires at once on its first tick, then every Timer() seconds of
        /// the current task.
        /// </summary>
        protected MasterTimer m_CheckTimer;

        /// <summary>
        /// Invoked with true on success and false on failure. The mission's own end handler is
        /// always first in it, so IsMissionEnd is already set when the others run.
        /// </summary>
        public Action<bool> OnCompleteMission;

        /// <summary>
        /// Subclasses stop their Update while this holds; set on the end of the mission.
        /// </summary>
        public bool IsMissionEnd { get; set; }

        private int m_Current;
        private bool m_IsEnded;
        private LifeControl m_PlayerLife;
        private readonly List<string> m_EventMessages = new List<string>();

        protected IMission()
        {
            OnCompleteMission = EndMission;
        }

        protected void StartMission()
        {
            m_Current = 0;
            m_IsEnded = false;

            for (int i = 0; i < m_Tasks.Count; i++)
            {
                if (m_Tasks[i] == null)
                    continue;
                m_Tasks[i].OnFailed -= OnTaskFailed;
                m_Tasks[i].OnFailed += OnTaskFailed;
            }

            SubscribePlayerDeath(true);

            m_CheckTimer = new MasterTimer(0f, m_Tasks.Count > 0 && m_Tasks[0] != null ? m_Tasks[0].Timer() : 0f);
        }

        /// <summary>
        /// Returns the first task not yet activated, deactivating those passed on the way, and
        /// ends the mission with success once every task has passed (then and afterwards: null).
        /// </summary>
        public SimpleWaypoint GetCurrentTarget()
        {
            if (m_IsEnded)
                return null;

            while (m_Current < m_Tasks.Count)
            {
                SimpleWaypoint task = m_Tasks[m_Current];
                if (task != null && !task.IsActivated())
                    return task;

                if (task != null)
                    task.Deactivate();

                SetCurrent(m_Current + 1);
            }

            CallEnd(true);
            return null;
        }

        /// <summary>
        /// Goes back to the last important task at or before the current one (the player left
        /// the car the mission needs, say): it and the tasks after it must be done again. Nothing
        /// changes when there is none.
        /// </summary>
        protected void ReturnImportantTarget()
        {
            int last = Mathf.Min(m_Current, m_Tasks.Count - 1);
            for (int i = last; i >= 0; i--)
            {
                if (m_Tasks[i] == null || !m_Tasks[i].IsImportant())
                    continue;

                for (int j = i; j <= last; j++)
                {
                    if (m_Tasks[j] != null)
                        m_Tasks[j].SetActivateToFalse();
                }
                SetCurrent(i);
                return;
            }
        }

        /// <summary>
        /// The check period follows the task that becomes current.
        /// </summary>
        private void SetCurrent(int index)
        {
            m_Current = index;
            if (m_CheckTimer != null && m_Current < m_Tasks.Count && m_Tasks[m_Current] != null)
                m_CheckTimer.SetMax(m_Tasks[m_Current].Timer());
        }

        protected void CallEnd(bool success)
        {
            OnCompleteMission(success);
        }

        /// <summary>
        /// The player's death fails the mission; a mission that outlives it overrides this.
        /// </summary>
        protected virtual void OnPlayerDeath(DeathArgs args)
        {
            CallEnd(false);
        }

        #region Analytics

        /// <summary>
        /// Adds parts to the next mission event message.
        /// </summary>
        protected void AddEventMessage(params string[] messages)
        {
            m_EventMessages.AddRange(messages);
        }

        /// <summary>
        /// Sends the parts added so far, with message after them, as a simple mission event.
        /// </summary>
        protected void SetSimpleEvent(string message = null)
        {
            SendEvent(GlobalMissionEvents.TypeMissionEvent.SimpleEvent, message);
        }

        /// <summary>
        /// Sends the parts added so far and message as a mission event: a negative type is a
        /// failure, a positive one a completion, 0 a simple event. Failure and completion parts go
        /// out with the mission's end message.
        /// </summary>
        protected void SetEvent(int type, string message)
        {
            SendEvent(type < 0 ? GlobalMissionEvents.TypeMissionEvent.Fail :
                type > 0 ? GlobalMissionEvents.TypeMissionEvent.Complete :
                GlobalMissionEvents.TypeMissionEvent.SimpleEvent, message);
        }

        private void SendEvent(GlobalMissionEvents.TypeMissionEvent type, string message)
        {
            if (!string.IsNullOrEmpty(message))
                m_EventMessages.Add(message);

            GlobalMissionEvents.CallMissionEvent(GetType(), type, m_EventMessages);
            m_EventMessages.Clear();
        }

        #endregion

        /// <summary>
        /// Shows text as the screen tooltip (the last one again when text is null), or hides it.
        /// </summary>
        protected void ShowTooltip(bool state, string text = null)
        {
            if (!state)
                ScreenMessage.Hide();
            else if (text == null)
                ScreenMessage.Show();
            else
                ScreenMessage.Show(text);
        }

        private void OnTaskFailed()
        {
            CallEnd(false);
        }

        private void PlayerDied(object sender, DeathArgs args)
        {
            // A mission destroyed before its end leaves only this handler behind.
            if (this == null)
            {
                if (m_PlayerLife != null)
                    m_PlayerLife.AfterDeath -= PlayerDied;
                return;
            }

            if (!m_IsEnded)
                OnPlayerDeath(args);
        }

        private void SubscribePlayerDeath(bool state)
        {
            if (m_PlayerLife != null)
                m_PlayerLife.AfterDeath -= PlayerDied;

            m_PlayerLife = state && Player.Info != null ? Player.Info.LifeControl : null;

            if (m_PlayerLife != null)
                m_PlayerLife.AfterDeath += PlayerDied;
        }

        /// <summary>
        /// Runs once per mission: later calls of OnCompleteMission reach only the other handlers.
        /// Parts of an event message not sent yet go out with the end.
        /// </summary>
        private void EndMission(bool success)
        {
            if (m_IsEnded)
                return;

            m_IsEnded = true;
            IsMissionEnd = true;
            SubscribePlayerDeath(false);

            if (m_EventMessages.Count > 0)
            {
                GlobalMissionEvents.CallMissionEvent(GetType(),
                    success ? GlobalMissionEvents.TypeMissionEvent.Complete : GlobalMissionEvents.TypeMissionEvent.Fail,
                    m_EventMessages);
                m_EventMessages.Clear();
            }
        }
    }
}
