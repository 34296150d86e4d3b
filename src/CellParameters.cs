using UnityEngine;

/// <summary>
/// What a daily mission's cell and its more-info window show; MissionIndex points into the sorted
/// mission list.
/// </summary>
public class CellParameters
{
    public int MissionIndex;
    public string Title;
    public string Description;
    public string FullDescription;
    public int Cost;
    public Sprite Icon;
    public Sprite DIcon;
    public Sprite Screenshot;
}
