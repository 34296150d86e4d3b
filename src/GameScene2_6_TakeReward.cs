/*
 * Prepares cutscene control for gameplay and opens the reward window under the key Tutorial3. It
 * sets screenScore when the window's HideEvent fires, and Condition_ScreenScore exposes that flag.
 * Each check-timer tick calls the current waypoint's Check with null data.
 */
using UnityEngine;
using PrilaVan;

public class GameScene2_6_TakeReward : IMission
{
    bool screenScore = false;

    void Start()
    {
        InitScene();
    }

    void InitScene()
    {
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
        // The handler is subscribed before the window is shown.
        MonoSingleton<RewardWindowController>.I.HideEvent += CloseReward;
        MonoSingleton<RewardWindowController>.I.ShowRewardWindow("Tutorial3");
        StartMission();
    }

    #region  Conditions

    public bool Condition_ScreenScore()
    {
        return screenScore;
    }

    #endregion

    private void CloseReward()
    {
        // Unsubscribes on the first hide, so later hides do nothing; the flag stays true.
        MonoSingleton<RewardWindowController>.I.HideEvent -= CloseReward;
        screenScore = true;
    }

    private void Update()
    {
        if (IsMissionEnd)
            return;

        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();
            if (target != null)
            {
                target.Check(null);
            }
        }
    }
}
