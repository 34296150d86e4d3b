/*
 * Runs the reward step. Init prepares the cutscene controller for gameplay, listens for the reward
 * window closing and starts the mission. Closing that window sets the flag read by
 * Condition_ScreenScore. Until the mission ends, Update checks the current waypoint against the
 * player's position on each check-timer tick.
 */
using UnityEngine;
using PrilaVan;

public class GameScene_D_RNPC0_2_TakeReward : IMission {
	

	private bool screenScore;
	private bool blackScreen;
	private DestinationData dest = new DestinationData(new Vector3(0,0,0));

	void Start()
	{
		Init();
	}

	void Init()
	{
		MonoSingleton<CutsceneControl>.I.PrepareToGameScene ();
		MonoSingleton<RewardWindowController>.I.HideEvent+=CloseReward;
		StartMission ();
	}

	//*************************
	//event return boolean trig
	public bool Condition_ScreenScore()
	{
		return screenScore;
	}
	//*************************

	private void CloseReward()
	{
		// Unsubscribes itself, so only the first close after Init sets the flag.
		MonoSingleton<RewardWindowController>.I.HideEvent-=CloseReward;
		screenScore=true;
	}

	private void Update()
	{
		if(IsMissionEnd)
		{
			return;
		}

		//*******************************************
		if(m_CheckTimer != null)
		{
			if(m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint activeTarget = GetCurrentTarget();
				if(activeTarget != null)
				{
					activeTarget.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
				}
			}
		}
	}

	//*********************
	//event return function
	public void ShowBlackScreen()
	{
		OnBlackScreen();
	}
	public bool ScreenIsBlack()
	{
		return blackScreen;
	}

	private void OnBlackScreen()
	{
		blackScreen = true;
	}
}
