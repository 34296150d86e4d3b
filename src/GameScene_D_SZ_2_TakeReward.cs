/*
 * Runs a mission that prepares the cutscene control and starts the mission on Start. Until the
 * mission ends, Update periodically checks the current target point against the player's position.
 * ScreenIsBlack reports whether ShowBlackScreen has been called, and Condition_ScreenScore always
 * returns true.
 */
using UnityEngine;
using PrilaVan;
using MyTween;
using MissionUI;


public class GameScene_D_SZ_2_TakeReward : IMission
{
    private bool blackScreen = false;
    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));

    #region Unity funcs
    void Start()
    {
        Init();
    }
    #endregion

    private void Init()
    {
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

        StartMission();
    }

    public bool Condition_ScreenScore()
    {
        return true;
    }

    void CloseReward()
    {
        MonoSingleton<RewardWindowController>.I.HideEvent -= CloseReward;
    }

    void Update()
    {

        if (this.IsMissionEnd) return;

        // m_CheckTimer throttles the check, and the single dest field is reused for each position.
        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            var curPoint = GetCurrentTarget();
            if (curPoint != null)
                curPoint.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
        }
    }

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
