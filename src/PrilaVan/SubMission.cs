using System;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// One step of a whole mission, spawned by WholeMissionControllerSpawner: from Begin it
    /// follows its mission (m_Mission, else the first IMission found on it or below, so bots
    /// deeper down don't count) and raises End once with the mission's result; without one, with
    /// true when its cutscene ends, or at once when it holds no cutscene either.
    /// MissionRespawnPoint is where the player is put when the step is restarted.
    /// </summary>
    public class SubMission : MonoBehaviour
    {
        public Transform MissionRespawnPoint;

        [SerializeField]
        private IMission m_Mission;

        public event Action<bool> End;

        private bool m_IsEnded;

        public void Begin()
        {
            m_IsEnded = false;
            if (m_Mission == null)
                m_Mission = GetComponentInChildren<IMission>(true);

            if (m_Mission != null)
                m_Mission.OnCompleteMission += OnMissionComplete;

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            ICutsceneEvents cutscene = m_Mission == null ? GetComponentInChildren<ICutsceneEvents>(true) : null;
            if (cutscene != null)
                cutscene.PreEndEvent += () => OnMissionComplete(true);
            else if (m_Mission == null)
                OnMissionComplete(true);
        }

        public void Release()
        {
            Destroy(gameObject);
        }

        private void OnMissionComplete(bool success)
        {
            // A mission reporting twice counts once.
            if (m_IsEnded)
                return;

            m_IsEnded = true;
            if (End != null)
                End(success);
        }
    }
}
