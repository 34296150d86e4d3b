/*
 * Runs the daily missions: each configured mission is sorted by sortNumber at Start, wired to its
 * portal triggers and given a cell in the mission list UI. A mission can start from a portal
 * trigger, a list button or StartDailyMission. Each path goes through ControllerStartMission's
 * confirm window, then loads a prefab from Resources and instantiates its
 * WholeMissionControllerSpawner, whose End state routes the result to reward, complete, fail or
 * cancel handling. Per-mission progress (bought flag, next path index, unlock time) is kept in
 * PlayerPrefs under keys built from the mission name. IsPortal, m_curMissionId and the saved
 * player pose decide where OnMissionEnded teleports the player back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using DailyMission;
using PrilaVan;
using MissionParameters;

public class DailyMissionController : MonoSingleton<DailyMissionController>
{
    /// <summary>
    /// A single instance, m_UIArgs, is reused for every UIEvents call; CallUIEvents writes only
    /// Event, so ID keeps whatever was last assigned.
    /// </summary>
    public class UIEventArgs
    {
        public UIEvent Event;
        public string ID;

        public UIEventArgs()
        {
        }

        public void Clear()
        {
            Event = UIEvent.None;
            ID = null;
        }
    }
    public enum UIEvent
    {
        None,

        OpenDailyList,
        Click,
    }

    [SerializeField]
    private GameObject MissionTriggersContainerForManualDisable;

    /// <summary>
    /// Toggles the whole trigger container at once, independent of the per-portal state that
    /// RefreshPortals sets.
    /// </summary>
    public void SetActiveTriggers(bool value)
    {
        MissionTriggersContainerForManualDisable.SetActive(value);
    }

    /// <summary>
    /// Number of bought missions, counted in Start and raised on each purchase; MissionComplete
    /// multiplies the time wall by it.
    /// </summary>
    int m_openedMissionsCount;

    [SerializeField]    
    MissionAndTriggerPair[] missionAndTriggerPairs = new MissionAndTriggerPair[0];


    public class MoreInfoWindowParams
    {
        public Sprite Screenshot;
        public Sprite Icon;
        public string Name;
        public string Description;
        public int Cost;
        public System.Action BuyAction;
    }

    /// <summary>
    /// Player pose saved before a non-portal start so OnMissionEnded can put the player back where
    /// they stood.
    /// </summary>
    Vector3 posTemp;
    Quaternion rotTemp;

    private UIEventArgs m_UIArgs = new UIEventArgs();

    #region UI
    // ------------- daily missions list
    [Header("UI")]
    [SerializeField]
    private UIDailyMissions missionListUI;

    /// <summary>
    /// Indices into this array are the mission index used by UI cells, portal lambdas and the On*
    /// events; it stays empty until Start runs.
    /// </summary>
    MissionAndTriggerPair[] sortedMissionAndTriggerPairs = new MissionAndTriggerPair[0];

    [SerializeField]
    private UIDailyMissionButtonPanel m_ButtonPanel;

    private MissionParametersContainer[] m_MissionParameters;

    public event Action<UIEventArgs> UIEvents;

    /// <summary>
    /// With no subscribers nothing is written to m_UIArgs.
    /// </summary>
    void CallUIEvents(UIEvent _event)
    {
        if (UIEvents != null)
        {
            m_UIArgs.Event = _event;
            UIEvents(m_UIArgs);
        }
    }

    #endregion

    public event Action<string, int> OnBuying;
    public event Action<string, int> OnStart;

    public event Action<string, int> OnComplete;

    public event Action<string, int> OnFail;
    public event Action<string, int> OnCancel;

    /// <summary>
    /// Returns an empty string when the singleton is unavailable or the index is outside the sorted
    /// array, e.g. index 3 with three missions.
    /// </summary>
    public static string GetIDByIndex(int index)
    {
        if (!Can)
            return string.Empty;
        if (index < 0 || index >= m_I.sortedMissionAndTriggerPairs.Length)
            return string.Empty;

        return m_I.sortedMissionAndTriggerPairs[index].missionName;
    }

    /// <summary>
    /// Every purchase goes through SetMainLoopOnBuy, which may assign a new DailyLoop.MainLoopID;
    /// list cell buttons report the sorted mission index to the two handlers.
    /// </summary>
    protected override void OnAwake()
    {
        OnBuying += SetMainLoopOnBuy;

        DailyLoop.OnChangeMainLoop += OpenNewWeaponOnBuy;

        missionListUI.Init(StartMissionButton, BuyMissionButton);      
    }

    private void Start()
    {
        // Applies weapon categories for the loop already current at startup, since the change
        // event only covers later switches.
        OpenNewWeaponOnBuy(DailyLoop.MainLoopID);

        InitRewardCallback();

        // OrderBy is stable, so missions with equal sortNumber keep their inspector order.
        sortedMissionAndTriggerPairs = missionAndTriggerPairs.OrderBy(cell => cell.sortNumber).ToArray();

        // UI
        HideList();

        DailyMission.DailyMissionMessageSender.OnDailyMissionEnded += OnMissionEnded;

        m_MissionParameters = MonoSingleton<ControllerStartMission>.I.GetMissionParameters();
        for (int i = 0; i < sortedMissionAndTriggerPairs.Length; i++)
        {
            for(int j = 0; j < sortedMissionAndTriggerPairs[i].missionPortals.Length; j++)
            {
                // A per-iteration copy is required because a for loop shares one i across
                // iterations; without it, every lambda would see i equal to the array length once
                // the loop ends.
                int missionIndex = i;
                sortedMissionAndTriggerPairs[i].missionPortals[j].Trigger.EnterId += (pathId) => MissionTriggerEnter(missionIndex, pathId);
                // The delegate reads TimeToUnlock on each call, so portals pick up unlock times
                // set later by MissionComplete.
                sortedMissionAndTriggerPairs[i].missionPortals[j].GetUnlockPoint = () => { return sortedMissionAndTriggerPairs[missionIndex].TimeToUnlock; };
                sortedMissionAndTriggerPairs[i].missionPortals[j].CreateTimeWallText();
            }
                        
            ControllerStartMission.StartMissionParameters startParameters = MonoSingleton<ControllerStartMission>.I.GetParams(sortedMissionAndTriggerPairs[i].missionName);

            if (startParameters != null)
            {
                CellParameters cellParam = new CellParameters()
                {
                    Cost = startParameters.Cost,
                    Description = startParameters.GetDescription(startParameters.S_DESCRIPTION),
                    Title = startParameters.GetDescription(startParameters.S_NAME),
                    FullDescription = startParameters.GetDescription(startParameters.S_FULLDESCRIPTION),
                    DIcon = startParameters.IconUnactive,
                    Icon = startParameters.IconSprite,
                    MissionIndex = i,
                    Screenshot = startParameters.ScreenshotSprite
                };

                // Cell state 1 means bought and unlocked, 2 bought but still time-walled, 3 not
                // bought; a mission never completed has the default DateTime, which lies in the
                // past and gives 1.
                int state = 0;
                if (sortedMissionAndTriggerPairs[i].IsBuyed)
                    state = (float)(sortedMissionAndTriggerPairs[i].TimeToUnlock.Subtract(DateTime.UtcNow)).TotalSeconds <= 0 ?
                            1 : 2;
                else
                    state = 3;

                // Missions without start parameters get no cell and are not counted as opened,
                // though their portals are still wired above.
                missionListUI.AddCell(cellParam, state);

                if (sortedMissionAndTriggerPairs[i].IsBuyed)
                    m_openedMissionsCount++;
            }
        }
        RefreshPortals();
    }

    bool IsPortal = false;
    int m_curMissionId;

    /// <summary>
    /// Marks a portal start so OnMissionEnded uses this mission's backTeleportPoint instead of the
    /// saved pose.
    /// </summary>
    void MissionTriggerEnter(int index, int pathId)
    {
        IsPortal = true;
        m_curMissionId = index;
        StartMission(index, pathId);
    }


    TutorialInfo m_TutorialInfo = null;

    /// <summary>
    /// Without a tutorial the window gets false for the tutorial start flag and true for the close
    /// button; OnStart fires only when the player confirms, just before the prefab loads.
    /// </summary>
    void StartMission(int index, int pathId)
    {
        MonoSingleton<ControllerStartMission>.I.ShowWindow(m_TutorialInfo != null ? m_TutorialInfo.tutorStartWindow : false,
            sortedMissionAndTriggerPairs[index].missionName,
            () =>
            {
                OnStart?.Invoke(sortedMissionAndTriggerPairs[index].missionName, index);
                LaunchMission(index, pathId);
            },
            () => { OnStartCancel(); },
            m_TutorialInfo != null ? m_TutorialInfo.closeButton : true);
    }

    void OnStartCancel()
    {
    }

    /// <summary>
    /// Success defers MissionComplete until the reward window closes, while SelfEndMission runs at
    /// once for every result, so the end message and teleport come before the completion
    /// bookkeeping; unmatched results only end the mission.
    /// </summary>
    void OnCompleteMission(int index, WholeResult res)
    {
        if (res == WholeResult.Success)
           SetReward(index, () => MissionComplete(index));
        else if (res == WholeResult.Fail)
            MissionFailed(index);
        else if (res == WholeResult.Cancel)
            MissionCanceled(index);

        SelfEndMission();        
    }

    #region Reward
    void InitRewardCallback()
    {
        MonoSingleton<RewardWindowController>.I.HideEvent += OnHideRewardWindow;
    }

    /// <summary>
    /// Set only while a reward window opened by SetReward is showing, so hides of reward windows
    /// opened elsewhere do not run the stored callback.
    /// </summary>
    bool m_IsReward = false;

    System.Action m_RewardCallback = null;

    void OnHideRewardWindow()
    {
        if (!m_IsReward)
            return;

        m_IsReward = false;

        CallLastReward();
    }

    /// <summary>
    /// Clears the callback only after it returns; a callback that throws stays stored and runs
    /// again on the next call.
    /// </summary>
    void CallLastReward()
    {
        var cb = m_RewardCallback;
        if (cb != null)
        {
            cb();
            m_RewardCallback = null;
        }
    }

    /// <summary>
    /// A still-pending callback is flushed before being replaced, so an earlier completion is not
    /// lost; without a reward window controller the callback runs immediately.
    /// </summary>
    void SetReward(int index, System.Action callback)
    {
		m_IsReward = MonoSingleton<RewardWindowController>.Can;
        if (m_IsReward)
        {
            CallLastReward();
            m_RewardCallback = callback;
            MonoSingleton<RewardWindowController>.I.ShowRewardWindow(GetIDByIndex(index));
        }
        else
        {
            if (callback != null)
                callback();
        }
    }
    #endregion

    /// <summary>
    /// A pathId of -1 uses the stored next path, a valid index picks that path, and an index past
    /// the path list yields a null path; a prefab without a spawner starts nothing and sends no
    /// start message.
    /// </summary>
    void LaunchMission(int index, int pathId)
    {
        ResetTutorial();
        GameObject prefab = Resources.Load(sortedMissionAndTriggerPairs[index].GetPath(pathId)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("No prefab");
            return;
        }

        var spawner = prefab.GetComponent<WholeMissionControllerSpawner>();
        if (spawner)
        {
            var missionSpawner = Instantiate(spawner);
            missionSpawner.MissionChange += (sender, info) =>
            {
                // Only the End state matters; intermediate state changes are ignored.
                if (info.State != WholeState.End)
                    return;
                else
                    OnCompleteMission(index, info.Result);
            };
            SelfStartMission();
        }
    }

    void SelfStartMission()
    {
        DailyMissionMessageSender.DailyMissionStarted();
    }

    void SelfEndMission()
    {
        DailyMissionMessageSender.DailyMissionEnded();
    }

    /// <summary>
    /// The new unlock time is timeWallSeconds times the opened count, e.g. 600 s with 3 bought
    /// missions puts the unlock 1800 s from now.
    /// </summary>
    void MissionComplete(int index)
    {
        sortedMissionAndTriggerPairs[index].RefreshNextPathId();
        RefreshPortals();
        sortedMissionAndTriggerPairs[index].TimeToUnlock = DateTime.UtcNow.AddSeconds(sortedMissionAndTriggerPairs[index].timeWallSeconds * m_openedMissionsCount);

        OnComplete?.Invoke(sortedMissionAndTriggerPairs[index].missionName, index);
    }

    void MissionFailed(int index)
    {
        OnFail?.Invoke(sortedMissionAndTriggerPairs[index].missionName, index);
    }
    void MissionCanceled(int index)
    {
        OnCancel?.Invoke(sortedMissionAndTriggerPairs[index].missionName, index);
    }


    /// <summary>
    /// Saves the pose and clears IsPortal before the window opens, and passes -1 so the stored next
    /// path is used.
    /// </summary>
    void StartMissionButton(int index)
    {
        RefreshList();

        IsPortal = false;

        posTemp = Player.CurrentObjectPlayerControl.position; 
        rotTemp = Player.CurrentObjectPlayerControl.rotation;

        HideList();

        StartMission(index, -1);
    }
    
    void BuyMissionButton(int index)
    {
        int needMoney;
        // While a tutorial is active the CanBuy result is ignored, so the purchase goes ahead and
        // needMoney, whatever CanBuy wrote, is still deducted.
        if (!MonoSingleton<ControllerStartMission>.I.CanBuy(sortedMissionAndTriggerPairs[index].missionName, out needMoney) 
            && m_TutorialInfo == null)
            return;
        MonoSingleton<PlayerController>.I.ControlCurrency.Money -= needMoney;

        // Setting the bought flag before RefreshPortals lets the mission's portals appear in the
        // same call.
        sortedMissionAndTriggerPairs[index].IsBuyed = true;

        m_openedMissionsCount++;

        RefreshPortals();

        OnBuying?.Invoke(sortedMissionAndTriggerPairs[index].missionName, index);

        // Tutorials with outAfterBuying close the list right after the purchase; otherwise the
        // list is redrawn to show the new states.
        if (m_TutorialInfo != null && m_TutorialInfo.outAfterBuying)
        {
            ResetTutorial();
            HideList();
        }
        else
        {
            RefreshList();
        }
    }

    /// <summary>
    /// Unknown mission names are ignored, and Contains only finds names after Start has filled the
    /// sorted array.
    /// </summary>
    public void SetTutorial(TutorialInfo info)
    {
        if (!Contains(info.missionName))
            return;

        m_TutorialInfo = info;

        if (m_TutorialInfo.tutorMenuBtn)
            m_ButtonPanel.ShowBtn(true);
    }

    public void ResetTutorial()
    {
        m_TutorialInfo = null;
        m_ButtonPanel.ShowBtn(false);
    }

    public bool Contains(string missionName)
    {
        foreach (var mission in sortedMissionAndTriggerPairs)
        {
            if (mission.missionName == missionName)
                return true;
        }

        return false;
    }
    #region Hide/Show Table Btn

    /// <summary>
    /// Lock key obtained by ShowBtn and passed back on HideBtn; HideBtn before any ShowBtn passes a
    /// null key.
    /// </summary>
    string m_Key;
    const string m_btnKind = "DailyMissionButton";

    public void HideBtn()
    {
        CrackBtnKey(false);
    }

    public void ShowBtn()
    {
        CrackBtnKey(true);
    }

    void CrackBtnKey(bool state)
    {
        if(!state)
            ObjectSetActiveController.SetActiveObject(false, m_Key, m_btnKind);
        else
        {
            m_Key = ObjectSetActiveController.GetLockKey(m_btnKind);
            ObjectSetActiveController.SetActiveObject(true, m_Key, m_btnKind);
        }
    }
    #endregion

    /// <summary>
    /// A normalized vertical position of 1 scrolls the list to its top; OnShowList then marks the
    /// currently affordable missions as seen.
    /// </summary>
    public void ShowList()
    {
        m_ButtonPanel.gameObject.SetActive(false);
        
        missionListUI.SetScrollRectNormalizedVertical(1f);

        BlurCam(true);

        RefreshList();

        missionListUI.Active(true);

        OnShowList();

        CallUIEvents(UIEvent.OpenDailyList);
    }

    public void HideList()
    {
        m_ButtonPanel.gameObject.SetActive(true);

        BlurCam(false);

        missionListUI.Active(false);       
    }

    /// <summary>
    /// Runs on the end message; for a portal start the player is moved only if that mission has a
    /// backTeleportPoint assigned.
    /// </summary>
    private void OnMissionEnded()
    {
        if (IsPortal)
        {
            if (sortedMissionAndTriggerPairs[m_curMissionId].backTeleportPoint)
                SimplePlayerTeleport.Teleport(sortedMissionAndTriggerPairs[m_curMissionId].backTeleportPoint, false);
        }
        else
        {
            SimplePlayerTeleport.Teleport(posTemp, rotTemp, false);
        }
    }


    /// <summary>
    /// Removes the handlers from the static events so they no longer reach this destroyed instance.
    /// </summary>
    protected override void Destroy()
    {
        DailyMissionMessageSender.OnDailyMissionEnded -= OnMissionEnded;

        DailyLoop.OnChangeMainLoop -= OpenNewWeaponOnBuy;
    }

    /// <summary>
    /// The game panel is hidden while the list is shown and restored when it closes; the check
    /// relies on Unity's destroyed-object test.
    /// </summary>
    void BlurCam(bool state)
    {
        CameraUtillity.MainBlur(state);

        if (MonoSingleton<UIGamePanel>.I)
            MonoSingleton<UIGamePanel>.I.gameObject.SetActive(!state);
    }

    /// <summary>
    /// A portal with a negative trigger Id serves every path; otherwise only the portal whose Id
    /// equals the mission's next path stays, e.g. with next path 1, portals with Id 1 or -1 show if
    /// the mission is bought, while Id 0 and 2 are hidden.
    /// </summary>
    void RefreshPortals()
    {
        for (int key = 0, count = sortedMissionAndTriggerPairs.Length; key < count; key++)
        {
            MissionAndTriggerPair mission = sortedMissionAndTriggerPairs[key];
            int nextPathId = mission.GetNextPathId();

            for(int portalIndex = 0, portalCount = mission.missionPortals.Length; portalIndex < portalCount; portalIndex++)
            {
                var missionPortal = mission.missionPortals[portalIndex];
                if (missionPortal.Trigger.Id < 0 || nextPathId == missionPortal.Trigger.Id)
                {
                    bool enable = mission.IsBuyed;
                    if(missionPortal.gameObject.activeInHierarchy != enable)
                        missionPortal.gameObject.SetActive(enable);

                    if (enable)
                        missionPortal.RefreshTimeWall();
                }
                else
                {
                    missionPortal.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// State 1 means bought, 3 buyable, and 4 locked because the previous mission in sorted order
    /// is not bought; a future TimeToUnlock overrides any of these with 2 and starts the cell
    /// timer.
    /// </summary>
    void RefreshList()
    {
        DateTime currentTime = DateTime.UtcNow;
        
        int state = 0;
        for (int key = 0; key < sortedMissionAndTriggerPairs.Length; key++)
        {
            if (sortedMissionAndTriggerPairs[key].IsBuyed)
            {
                state = 1;
            }
            else
            {
                if (key > 0 && !sortedMissionAndTriggerPairs[key - 1].IsBuyed)
                    state = 4;
                else
                    state = 3;
            }

            float seconds = (float)(sortedMissionAndTriggerPairs[key].TimeToUnlock.Subtract(currentTime)).TotalSeconds;
            if (seconds > 0)
            {
                state = 2;
                missionListUI.SetCellTimer(key, seconds);
            }

            missionListUI.ChangeCellState(key, state);

            if (m_TutorialInfo != null && sortedMissionAndTriggerPairs[key].missionName == m_TutorialInfo.missionName)
                missionListUI.SetTutorial(key, true);
        }

        // During a tutorial the exit button is hidden so the player must finish the guided step.
        missionListUI.SetActiveExitButton(m_TutorialInfo == null);
    }

    #region New statue missions
    /// <summary>
    /// Both lists only grow; their count difference tells how many affordable missions the player
    /// has not yet seen in the list.
    /// </summary>
    List<string> m_AlreadySeeng = new List<string>();
    List<string> m_AvailableForMoney = new List<string>();

    /// <summary>
    /// Adds each unbought mission that is not blocked by an unbought predecessor and passes CanBuy;
    /// with 2 names available and 1 seen it returns true.
    /// </summary>
    public bool SomethingAvailableForMoney()
    {
        for(int key = 0; key < sortedMissionAndTriggerPairs.Length; key ++)
        {
            if (!sortedMissionAndTriggerPairs[key].IsBuyed)
            {
                bool isBlocked = key > 0 && !sortedMissionAndTriggerPairs[key - 1].IsBuyed;
                if (isBlocked)
					continue;
				else
                {
                    if (MonoSingleton<ControllerStartMission>.I.CanBuy(sortedMissionAndTriggerPairs[key].missionName) &&
                    !m_AvailableForMoney.Contains(sortedMissionAndTriggerPairs[key].missionName))
                        m_AvailableForMoney.Add(sortedMissionAndTriggerPairs[key].missionName);
                }
            }
        }

        if (m_AvailableForMoney.Count - m_AlreadySeeng.Count > 0)
            return true;

        return false;
    }

    public void OnShowList()
    {
        foreach (string ID in m_AvailableForMoney)
        {
            if (!m_AlreadySeeng.Contains(ID))
                m_AlreadySeeng.Add(ID);
        }
    }
    #endregion

    /// <summary>
    /// Searching from the end means the last mission with that name wins; the opened count and
    /// portals are left unchanged.
    /// </summary>
    public void SetMissionBuyed(bool state, string missionName)
    {
        for (int key = sortedMissionAndTriggerPairs.Length - 1; key > -1; key--)
            if (sortedMissionAndTriggerPairs[key].missionName == missionName)
            {
                sortedMissionAndTriggerPairs[key].IsBuyed = state;
                RefreshList();
                return;
            }
    }

    /// <summary>
    /// Later entries take precedence when IDs repeat; null means no match, and the array is only
    /// filled in Start.
    /// </summary>
    public MissionParametersContainer GetMissionParameters(string missionID)
    {
        for (int key = m_MissionParameters.Length - 1; key >= 0; key--)
            if (m_MissionParameters[key].ID == missionID)
                return m_MissionParameters[key];

        return null;
    }

    /// <summary>
    /// The id argument is the sorted mission index from OnBuying; an empty MainLoopIDOnBuy leaves
    /// the loop unchanged.
    /// </summary>
    void SetMainLoopOnBuy(string missionID, int id)
    {
        if (sortedMissionAndTriggerPairs[id].MainLoopIDOnBuy == string.Empty)
            return;
        DailyLoop.MainLoopID = sortedMissionAndTriggerPairs[id].MainLoopIDOnBuy;
    }

    /// <summary>
    /// Returns true as soon as the mission is found, even if the player later cancels the start
    /// window.
    /// </summary>
    public bool StartDailyMission(string missionID, int pathID, bool isPortal)
    {
        if (string.IsNullOrEmpty(missionID))
            return false;

        for (int count = sortedMissionAndTriggerPairs.Length, index = 0; index < count; index++)
            if (sortedMissionAndTriggerPairs[index].missionName == missionID)
            {
                if (isPortal)
                    MissionTriggerEnter(index, pathID);
                else
                {
                    IsPortal = false;
                    posTemp = Player.CurrentObjectPlayerControl.position;
                    rotTemp = Player.CurrentObjectPlayerControl.rotation;
                    StartMission(index, pathID);
                }

                return true;
            }

        return false;
    }

    /// <summary>
    /// MainLoop03 unlocks one category and MainLoop04 or MainLoop05 two; any other ID unlocks
    /// nothing.
    /// </summary>
    private void OpenNewWeaponOnBuy(string mainLoopID)
    {
        if (mainLoopID == null)
            return;
        
        int[] categories = null;

        if (mainLoopID == "MainLoop03")
        {
            categories = new int[] { 4 };
        }
        if (mainLoopID == "MainLoop04" || mainLoopID == "MainLoop05")
        {
            categories = new int[] { 4, 3 };
        }

        if(categories != null)
            StartCoroutine(SetNewWeapons(categories));
    }

    /// <summary>
    /// Waits at least one frame, then polls every frame until the weapon shop object exists, and
    /// keeps waiting as long as it does not.
    /// </summary>
    IEnumerator SetNewWeapons(int[] categories)
    {
        ISelectionCategoryItems select = null;
        while (select == null)
        {
            yield return null;

            if (MonoSingleton<ControllerEnterToBuilding>.Can)
                select = MonoSingleton<ControllerEnterToBuilding>.I.GetObject(ObjectType.WEAPON_SHOP) as ISelectionCategoryItems;
        }

        for (int key = 0; key < categories.Length; key++)
            select.SetAvailableCategory(categories[key], 1);
    }

    /// <summary>
    /// Returns the flag of the first mission with that name, or false if none matches.
    /// </summary>
    public bool MissionIsBuyed (string missionId)
    {
        if (string.IsNullOrEmpty(missionId))
            return false;

        foreach (MissionAndTriggerPair mission in sortedMissionAndTriggerPairs)
            if(mission.missionName == missionId)
                return mission.IsBuyed;

        return false;
    }
    
    /// <summary>
    /// Persisted state uses keys built from missionName, so renaming a mission drops its saved
    /// progress.
    /// </summary>
    [Serializable]
    class MissionAndTriggerPair
    {
        public string missionName;
        [SerializeField]
        private string[] missionPaths;
        [NonSerialized]
        public int lastPathId = -1;

        const string pathPrefsName = "_LastPathId";
        const string pathPassName = "_SecondPass";

        public DailyMissionPortalInfo[] missionPortals;
        
        public Transform backTeleportPoint;

        public float timeWallSeconds;

        bool timeToUnlockInited = false;
        DateTime timeToUnlock;

        [SerializeField]
        private bool isManuallyBuyed = false;
        [SerializeField]
        private bool isBuyedInTutorial = false;
        bool isBuyed = false;
        bool isBuyingInited = false;

        [SerializeField]
        private bool isManuallyAvailable = false;
        bool isAvailable = false;
        bool isAvailableInited = false;

        /// <summary>
        /// Cache behind NextPathId; -1 means the value has not yet been loaded from PlayerPrefs.
        /// </summary>
        int lastStartPointId_DONT_USE = -1;

        public string GetPath(int id)
        {
            if (id < 0)
                return GetPath();

            if (id < missionPaths.Length)
                return missionPaths[id];
            return null;
        }

        /// <summary>
        /// Loads lazily with 0 as the default and writes through to PlayerPrefs on every set.
        /// </summary>
        int NextPathId
        {
            get
            {
                if (lastStartPointId_DONT_USE < 0)
                    lastStartPointId_DONT_USE = PlayerPrefs.GetInt(missionName + pathPrefsName, 0);

                return lastStartPointId_DONT_USE;
            }
            set
            {
                lastStartPointId_DONT_USE = value;
                PlayerPrefs.SetInt(missionName + pathPrefsName, lastStartPointId_DONT_USE);
            }
        }

        public string GetPath()
        {
            if (missionPaths.Length == 0)
                return null;
            else if (missionPaths.Length == 1)
                return missionPaths[0];
            else
                return missionPaths[NextPathId];
        }

        /// <summary>
        /// The first pass walks paths in order; after the last one it picks a random index from 0
        /// to Length-3 and marks the second pass, e.g. with 4 paths it goes 0, 1, 2, 3, then 0 or
        /// 1.
        /// </summary>
        public void RefreshNextPathId()
        {
            if (missionPaths.Length < 2)
                return;

            bool isSecondPass = PlayerPrefs.GetInt(missionName + pathPassName, 0) > 0 ? true : false;

            if (!isSecondPass)
            {
                NextPathId++;
                if (NextPathId >= missionPaths.Length)
                {
                    NextPathId = UnityEngine.Random.Range(0, missionPaths.Length - 2);
                    PlayerPrefs.SetInt(missionName + pathPassName, 1);
                }
            }
            else
            {
                int lastIndex = NextPathId;

                // Drawing from 0 to Length-2 and bumping values at or above the last index never
                // repeats the last path, e.g. with 4 paths and last 2, a draw of 2 becomes 3.
                NextPathId = UnityEngine.Random.Range(0, missionPaths.Length - 1);
                if (NextPathId >= lastIndex)
                    NextPathId++;
            }
        }

        /// <summary>
        /// Single-path or pathless missions report 0, which matches portals whose trigger Id is 0.
        /// </summary>
        public int GetNextPathId()
        {
            if (missionPaths.Length < 2)
                return 0;

            return NextPathId;
        }

        /// <summary>
        /// Stored as a round-trip "o" string; a missing entry gives the default DateTime, which is
        /// always in the past, so the mission counts as unlocked.
        /// </summary>
        public DateTime TimeToUnlock
        {
            get
            {
                if (!timeToUnlockInited)
                {
                    string lastDate = PlayerPrefs.GetString(missionName + "_LastCompletion", "nan");
                    timeToUnlock = lastDate != "nan" ? DateTime.ParseExact(lastDate, "o",
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind) : new DateTime();

                    timeToUnlockInited = true;
                }
                return timeToUnlock;
            }
            set
            {
                timeToUnlock = value;
                PlayerPrefs.SetString(missionName + "_LastCompletion", timeToUnlock.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

                timeToUnlockInited = true;
            }
        }

        public bool IsBuyedInTutorial
        {
            get
            {
                return isBuyedInTutorial;
            }
        }

        /// <summary>
        /// isManuallyBuyed forces true no matter what the setter stored.
        /// </summary>
        public bool IsBuyed
        {
            get
            {
                if (isManuallyBuyed)
                    return true;

                if (!isBuyingInited)
                {
                    isBuyed = PlayerPrefs.GetInt(missionName + "_IsBuyed", 0) == 0 ? false : true;
                    isBuyingInited = true;
                }

                return isBuyed;
            }
            set
            {
                if (value == isBuyed)
                    return;

                isBuyed = value;
                PlayerPrefs.SetInt(missionName + "_IsBuyed", isBuyed ? 1 : 0);
            }
        }

        /// <summary>
        /// Same lazy-load and write-through pattern as IsBuyed, under the "_IsAvailable" key.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                if (isManuallyAvailable)
                    return true;

                if (!isAvailableInited)
                {
                    isAvailable = PlayerPrefs.GetInt(missionName + "_IsAvailable", 0) == 0 ? false : true;
                    isAvailableInited = true;
                }

                return isAvailable;
            }
            set
            {
                if (value == isAvailable)
                    return;

                isAvailable = value;
                PlayerPrefs.SetInt(missionName + "_IsAvailable", isAvailable ? 1 : 0);
            }
        }

        public int sortNumber;

        public string MainLoopIDOnBuy;
    }

    /// <summary>
    /// missionName selects the highlighted cell, tutorMenuBtn shows the menu button,
    /// tutorStartWindow and closeButton go to the start window, and outAfterBuying closes the list
    /// after a purchase.
    /// </summary>
    public class TutorialInfo
    {
        public string missionName = null;
        public bool tutorMenuBtn = false;
        public bool tutorSelectBtn = false;
        public bool tutorBuyBtn = false;
        public bool tutorStartBtn = false;
        public bool tutorStartWindow = false;
        public bool closeButton = false;

        public bool outAfterBuying = false;
    }
}
