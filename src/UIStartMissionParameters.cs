using UnityEngine;

/// <summary>
/// What the start mission window shows; HaveExit tells whether it may be closed.
/// </summary>
public class UIStartMissionParameters
{
    public bool Tutorial;
    public bool HaveExit;
    public string Name;
    public string Description;
    public string Bonus;
    public Sprite Icon;
    public Sprite Screenshot;
    public Sprite GoldScreenshot;
    public int GoldReward;
    public int Reward;
}
