/*
 * Mission step for buying SmashZombiesDaily. Init re-enables the grandpa trigger zone, points
 * every look-at tween at the player and hides the joystick. If the mission is not bought yet, it
 * sets up a buy tutorial and listens for the purchase. It then starts the mission. Update checks
 * the current waypoint against the player position on a timer. Completion shows the joystick and
 * hides the daily button.
 */
using PrilaVan;
using UnityEngine;

public class GameScene2_1_BuyMission : IMission
{
	[SerializeField]
	private MyTweenLookAt[] lookAts;

	private bool missionIsBuying = false;

	DestinationData dest = new DestinationData(new Vector3(0,0,0));
	private void Start()
	{
		Init();
	}

	private void Init()
	{
		GameObject grandp = SpecialObjectsStorage.GetObject("A_GRANDPA");
		if(grandp != null)
		{
			// The search includes inactive children, so a trigger zone that is switched off is
			// still found and turned on.
			GameObject d = grandp.GetComponentInChildren<TriggerZone>(true).gameObject;
			if (d != null)
			{
				d.SetActive(true);
			}
		}
		OnCompleteMission += MissionComplete;
		// The look-ats follow whatever transform the player controls when Init runs.
		SetLookAt(Player.CurrentObjectPlayerControl);
		MobileJoystickHelper.Hide();

		if(MonoSingleton<DailyMissionController>.I.MissionIsBuyed("SmashZombiesDaily"))
		{
			missionIsBuying = true;
		}
		else
		{
			MonoSingleton<DailyMissionController>.I.OnBuying += Buying; 
			// The purchase listener is added before the tutorial is set and the list shown, so no
			// purchase can be missed.
			MonoSingleton<DailyMissionController>.I.SetTutorial(new DailyMissionController.TutorialInfo(){missionName = "SmashZombiesDaily", tutorSelectBtn = true, tutorBuyBtn = true, outAfterBuying =  true});
            Tutorial.TutorialPanel.I.Show(MonoSingleton<DailyMissionController>.I.ShowList);
		}
		

		StartMission();
	}

	private void MissionComplete(bool success)
	{
		MobileJoystickHelper.Show();
		MonoSingleton<DailyMissionController>.I.HideBtn();
		if(success)
		{
			MonoSingleton<DailyMissionController>.I.HideBtn();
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
		// The handler removes itself after the first purchase. Unlike the grandma step, it leaves
		// the button visible until the mission completes.
		MonoSingleton<DailyMissionController>.I.OnBuying -= Buying;
		missionIsBuying = true;
	}

	private void SetLookAt(Transform target)
	{
		for(int i = 0; i < lookAts.Length; ++i)
			lookAts[i].SetTarget(target);
	}
}
