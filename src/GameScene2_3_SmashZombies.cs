/*
 * Final stage: the player is teleported to the start point and the daily mission events are
 * hooked. Entering the start zone launches the SmashZombiesDaily mission without a close button. A
 * failed run teleports the player back and launches the mission again at once. A completed run
 * sets the completion flag. The handlers are removed when the object is destroyed.
 */
using PrilaVan;
using UnityEngine;

public class GameScene2_3_SmashZombies : IMission
{
    [SerializeField]
    private Transform m_PlayerPosition;

    [SerializeField]
    private Transform m_PlayerPosition2;

    [SerializeField]
    private TriggerZone m_StartZone;
    

	#region Daily
	private bool dailyStarted = false;
	private bool dailyCompleted = false;
	#endregion

    private void Start()
    {
        m_StartZone.Enter += LaunchDaily;
		// The teleport happens before the mission starts, so the first waypoint check sees the
		// player at the start position.
		PlayerHelper.Teleport(m_PlayerPosition, true, true, 20);
		DailyEvents(true);
        StartMission();
    }
    private void OnDestroy()
    {
		DailyEvents(false);
    }

    private void Update()
    {
        if(IsMissionEnd)
			return;

		if(m_CheckTimer != null)
		{
			if(m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint currentTarget = GetCurrentTarget();
				if(currentTarget != null)
				{
					// This stage checks its waypoint with no destination data, unlike the
					// position-based checks of the earlier stages.
					currentTarget.Check(null);
				}
			}
		}
    }

	private void LaunchDaily()
	{
        // The zone is unsubscribed and hidden, so entering it launches the mission only once.
        // Later launches come from OnFailDaily.
        m_StartZone.Enter -= LaunchDaily;
        m_StartZone.gameObject.SetActive(false);
        MonoSingleton<DailyMissionController>.I.SetTutorial(new DailyMissionController.TutorialInfo(){missionName = "SmashZombiesDaily", closeButton = false});

		// The flag is set before the controller is asked to start, so DailyStarted is already true
		// during that call.
		dailyStarted = true;
		MonoSingleton<DailyMissionController>.I.StartDailyMission("SmashZombiesDaily", -1, true);
	}

	//активация, после выхода из транспорта
	public void OnActivation_GoToSmashZombies()
	{
	  
	}

	#region Daily
	private void DailyEvents(bool state)
	{
		if(!MonoSingleton<DailyMissionController>.Can)
			return;

		var daily = MonoSingleton<DailyMissionController>.I;
		// Removing before adding keeps one copy of each handler. Passing false only detaches them,
		// and nothing happens when the controller cannot be reached.
		daily.OnStart -= OnStartDaily;
		daily.OnFail -= OnFailDaily;
		daily.OnComplete -= OnCompleteDaily;

		if(state)
		{
			daily.OnStart += OnStartDaily;
			daily.OnFail += OnFailDaily;
			daily.OnComplete += OnCompleteDaily;
		}
	}

	public bool DailyStarted()
	{
		return dailyStarted;
	}
	private void OnStartDaily(string noString, int noInt)
	{
		var daily = MonoSingleton<DailyMissionController>.I;
		daily.OnStart -= OnStartDaily;
		SetActiveMissionMisc(false);
	}
	private void OnFailDaily(string noString, int noInt)
	{
	   // A failure sends the player back to the start and relaunches straight away. The fail
	   // handler stays attached, so each new failure repeats this.
	   PlayerHelper.Teleport(m_PlayerPosition, true, true, 20);
	   LaunchDaily();
		SetActiveMissionMisc(true);
	}
	private void OnCompleteDaily(string noString, int noInt)
	{
		MonoSingleton<DailyMissionController>.I.OnComplete -= OnCompleteDaily;
		dailyCompleted = true;
		SetActiveMissionMisc(true);
	}
	#endregion

	public bool DailyCompleted()
	{
		return dailyCompleted;
	}

	private void SetActiveMissionMisc(bool state)
	{

	}
}
