using System;
using PrilaVan;
using UnityEngine;

/// <summary>
/// Controller of the story missions. It follows the whole missions registered with
/// MissionEventActions whose ID is in its table (daily missions are not): HaveMission holds from
/// the mission's Begin to its completion or End, the static events report its start, failure, completion and
/// restart with that ID, and MissionUI shows the completed or failed panel. It gives the whole
/// missions of its table their IDs, and the completion of one starts the next (inactive till then).
/// </summary>
public class MiniKostilMissionController : MonoSingleton<MiniKostilMissionController>
{
    /// <summary>
    /// A story mission's ID (its index), the ID analytics groups it under and the one it shows.
    /// </summary>
    [Serializable]
    private class StoryMissionIDs
    {
        public string Index;
        public string CommonID;
        public string DisplayID;
        public WholeMissionControllerSpawner Mission;
    }

    [SerializeField]
    private ControllerMissionUI m_MissionUI;

    [SerializeField]
    private StoryMissionIDs[] m_Missions = new StoryMissionIDs[0];

    public static event Action<string> StartMission;
    public static event Action<string> FailMission;
    public static event Action<string> CompleteMission;
    public static event Action<string> Restart;

    public ControllerMissionUI MissionUI
    {
        get { return m_MissionUI; }
    }

    public bool HaveMission { get; private set; }

    /// <summary>
    /// Null when there is no controller or the index is unknown.
    /// </summary>
    public static string Static_GetCommonIDByIndex(string index)
    {
        StoryMissionIDs ids = Can ? m_I.Find(index) : null;
        return ids != null ? ids.CommonID : null;
    }

    public static string Static_GetDisplayIDByIndex(string index)
    {
        StoryMissionIDs ids = Can ? m_I.Find(index) : null;
        return ids != null ? ids.DisplayID : null;
    }

    protected override void OnAwake()
    {
        MissionEventActions.I.MissionChange += OnMissionChange;
        for (int i = 0; i < m_Missions.Length; i++)
            if (m_Missions[i].Mission != null)
                m_Missions[i].Mission.SetID(m_Missions[i].Index);
    }

    protected override void Destroy()
    {
        MissionEventActions.I.MissionChange -= OnMissionChange;
    }

    private StoryMissionIDs Find(string index)
    {
        for (int i = 0; i < m_Missions.Length; i++)
        {
            if (m_Missions[i].Index == index)
                return m_Missions[i];
        }
        return null;
    }

    private void OnMissionChange(MonoBehaviour sender, WholeMissionInfo info)
    {
        if (string.IsNullOrEmpty(info.ID) || Find(info.ID) == null)
            return;

        switch (info.State)
        {
            case WholeState.Begin:
                HaveMission = true;
                if (StartMission != null)
                    StartMission(info.ID);
                break;
            case WholeState.WaitEnd:
                if (info.Result == WholeResult.Success)
                {
                    HaveMission = false;
                    if (CompleteMission != null)
                        CompleteMission(info.ID);
                    int next = Array.IndexOf(m_Missions, Find(info.ID)) + 1;
                    if (next < m_Missions.Length && m_Missions[next].Mission != null)
                        m_Missions[next].Mission.gameObject.SetActive(true);
                    if (m_MissionUI != null)
                        m_MissionUI.Completed.Set();
                }
                else
                {
                    if (FailMission != null)
                        FailMission(info.ID);
                    if (m_MissionUI != null)
                        m_MissionUI.Failed.Set(null);
                }
                break;
            case WholeState.Restart:
                if (Restart != null)
                    Restart(info.ID);
                break;
            case WholeState.End:
                HaveMission = false;
                break;
        }
    }
}
