/*
 * Mission step for buying the GrandmaDaily mission. Init hides the joystick. If the mission is not
 * bought yet, it sets up a tutorial on the select and buy buttons, listens for the purchase and
 * shows the mission list. The mission then starts either way. On a timer, Update checks the
 * current waypoint against the player's position, and completion shows the joystick again.
 */
using PrilaVan;
using UnityEngine;

public class GameScene2_1_BuyGrandmaDaily : IMission
{
	private bool missionIsBuying = false;

	/// <summary>
	/// One destination object is reused for every waypoint check instead of being created on each
	/// tick.
	/// </summary>
	DestinationData dest = new DestinationData(new Vector3(0,0,0));
	private void Start()
	{
		Init();
	}

	private void Init()
	{
		OnCompleteMission += MissionComplete;
		MobileJoystickHelper.Hide();

		if(MonoSingleton<DailyMissionController>.I.MissionIsBuyed("GrandmaDaily"))
		{
			missionIsBuying = true;
		}
		else
		{
            MonoSingleton<DailyMissionController>.I.SetTutorial(new DailyMissionController.TutorialInfo(){missionName = "GrandmaDaily", tutorSelectBtn = true, tutorBuyBtn = true, outAfterBuying =  true});
			// The handler is added only when the mission is not bought yet. If it is already
			// bought, the flag is set at once.
			MonoSingleton<DailyMissionController>.I.OnBuying += Buying; 
            Tutorial.TutorialPanel.I.Show(MonoSingleton<DailyMissionController>.I.ShowList);
		}

		StartMission();
	}

	private void MissionComplete(bool success)
	{
		MobileJoystickHelper.Show();
		if(success)
		{

		}
	}

	private void SomethinkDead(object sender, DeathArgs e)
	{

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
					currentTarget.Check(
										dest.Set(Player.CurrentObjectPlayerControl.position)
				    				);
				}
			}
		}
    }

	public bool MissionIsBuying()
	{
		return missionIsBuying;
	}

	private void Buying(string name, int index)
	{
		// The handler removes itself, so it reacts to the first purchase only, whatever mission
		// name or index arrives.
		MonoSingleton<DailyMissionController>.I.OnBuying -= Buying;
		MonoSingleton<DailyMissionController>.I.HideBtn();
		missionIsBuying = true;
	}
}
