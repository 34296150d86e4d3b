/*
 * Runs a list of sub-mission prefabs in order, one instance at a time, and publishes every state
 * change through MissionChange with one shared WholeMissionInfo. The head of m_SubMissions is the
 * current sub-mission. It is removed only on success, so after a failure a restart replays the
 * same one. Without an inverse controller the run starts in Start and ends in Release or an
 * automatic restart. When one is assigned before Start, it drives the run through StartMission,
 * RestartMission and ReleaseMission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public sealed class WholeMissionControllerSpawner : MonoBehaviour
    {
        [SerializeField] private List<SubMission> m_SubMissions;
        [SerializeField] private bool m_IsRestarting = true;

        private SubMission m_CurrentMission;

        private WholeMissionInfo m_Info = new WholeMissionInfo();

        public event MonoBehaviourEventHandler<WholeMissionInfo> MissionChange = delegate { };

        private IInversionControl<WholeMissionControllerSpawner> m_InverseControl;

        public IInversionControl<WholeMissionControllerSpawner> InverseControl
        {
            set { m_InverseControl = value; }
        }

        public void StartMission()
        {
            NextSubMission();
        }

        public void RestartMission()
        {
            Restart();
        }

        public void ReleaseMission()
        {
            Release();
        }

        public void SetID(string id)
        {
            m_Info.ID = id;
        }

        private void Start()
        {
            Begin();
        }

        private void Begin()
        {
            MissionEventActions.I.Set(this);
            CallChange(WholeState.Begin);
            // With an inverse controller only Begin is announced, and the controller must call
            // StartMission to launch the first sub-mission.
            if (m_InverseControl == null)
            {
                CallChange(WholeState.Start);
                NextSubMission();
            }
        }

        private void CallChange(WholeState state)
        {
            // End, WaitEnd and EndSubMission keep the Result set just before them so listeners can
            // read it. Every other state resets Result to None.
            if (state != WholeState.End && state != WholeState.WaitEnd && state != WholeState.EndSubMission)
                m_Info.ClearResult();

            m_Info.PrevState = m_Info.State;
            m_Info.State = state;
            MissionChange(this, m_Info);
        }

        private void NextSubMission()
        {
            if (m_SubMissions.Count <= 0)
            {
                CompleteFullMission(true);
                return;
            }
            
            SubMission subm = m_SubMissions[0];
            // A null entry is dropped and the next one tried. A list of only nulls ends in
            // CompleteFullMission(true).
            if (subm == null)
            {
                m_SubMissions.RemoveAt(0);
                NextSubMission();
                return;
            }


            // Blocks a second start while the sub-mission launched from this state is still
            // current.
            if (m_Info.State == WholeState.StartSubMission && m_CurrentMission != null)
                return;

            CallChange(WholeState.StartSubMission);
            // A copy of the prefab runs, so the list entry stays intact for a restart.
            m_CurrentMission = Instantiate(m_SubMissions[0]);

            if (m_CurrentMission == null)
            {
                m_SubMissions.RemoveAt(0);
                NextSubMission();
                return;
            }

            // Parenting ties the instance to this object, so the Destroy in Release removes it
            // too.
            m_CurrentMission.transform.SetParent(transform, true);

            m_CurrentMission.End += EndSubMission;
            m_CurrentMission.Begin();
        }

        private void EndSubMission(bool state)
        {
            // Repeated End calls are ignored until another state is set.
            if (m_Info.State == WholeState.EndSubMission) return;

            m_Info.Result = state ? WholeResult.Success : WholeResult.Fail;
            CallChange(WholeState.EndSubMission);

            if (m_CurrentMission != null)
                m_CurrentMission.End -= EndSubMission;

            // Trace with [A, B, C]: A succeeds, leaving [B, C]; A's instance is released and B
            // starts. If B then fails, B stays at the head and CompleteFullMission(false) runs.
            if (state)
            {
                m_SubMissions.RemoveAt(0);
                if (m_SubMissions.Count > 0)
                {
                    if (m_CurrentMission != null)
                        m_CurrentMission.Release();
                    NextSubMission();
                }
                else
                {
                    CompleteFullMission(true);
                }
            }
            else
            {
                CompleteFullMission(false);
            }
        }

        private void Restart()
        {
            // Acts only after CompleteFullMission has set WaitEnd; otherwise the call is ignored.
            if (m_Info.State != WholeState.WaitEnd) return;

            CallChange(WholeState.Restart);
            if (m_CurrentMission != null)
                m_CurrentMission.Release();

            // Replays the head entry, first moving the player to its respawn point if it has one.
            // The list must still hold an entry here.
            if (m_SubMissions[0].MissionRespawnPoint != null)
            {
                PlayerTeleport(m_SubMissions[0].MissionRespawnPoint);
            }

            NextSubMission();
        }

        private void CompleteFullMission(bool state)
        {
            m_Info.Result = state ? WholeResult.Success : WholeResult.Fail;
            m_Info.IsAutoRestart = m_IsRestarting;
            CallChange(WholeState.WaitEnd);
            // Without an inverse controller, a failure auto-restarts when m_IsRestarting is set,
            // and every other outcome releases. With one, the run waits in WaitEnd for
            // RestartMission or ReleaseMission.
            if (m_InverseControl == null)
            {
                if (!state && m_IsRestarting)
                {
                    Restart();
                }
                else
                {
                    Release();
                }
            }
        }

        private void Release()
        {
            CallChange(WholeState.End);
            Destroy(gameObject);
        }

        private void PlayerTeleport(Transform target)
        {
            PlayerHelper.Teleport(target, true, true, 20f);
        }
    }
}
