/*
 * Runs the reward step. Init prepares the game scene through CutsceneControl and waits for the
 * reward window to hide, which sets the flag that Condition_ScreenScore reports. Update does the
 * same timed waypoint check against the player's position as the rescue missions.
 */
using UnityEngine;
using PrilaVan;
public class GameScene_D_RNPC1_2_TakeReward : IMission
{

    bool screenScore;


    bool blackScreen;



    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
  

    void Start()
    {
        Init();
    }

    void Init()
    {

        CutsceneControl.I.PrepareToGameScene();

        RewardWindowController.I.HideEvent += CloseReward;
  

        StartMission();
    }

    public bool Condition_ScreenScore()
    {
        return screenScore;
    }
    /// <summary>
    /// Unsubscribes first, so only the first hide of the window counts.
    /// </summary>
    void CloseReward()
    {
        RewardWindowController.I.HideEvent -= CloseReward;

        screenScore = true;
    }

    
    void Update()
    {

        if (IsMissionEnd)
        {
            return;
        }

        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();

            if (target != null)
            {
                target.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
            }
        }

    }


  
    /// <summary>
    /// Only sets the flag that ScreenIsBlack returns.
    /// </summary>
    public void ShowBlackScreen()
    {
        OnBlackScreen();
    }


    public bool ScreenIsBlack()
    {
        return blackScreen;
    }

    void OnBlackScreen()
    {
        blackScreen = true;
    }
}
