/*
 * Checks saving and loading of player data through StaticData, and the pause's handling of time
 * scale. SaveDataController's timed save is watched through PlayerPrefs, a string record is saved
 * and read back through its callbacks, and a pause holds timeScale at 0 until it ends.
 */
using UnityEngine;
using Xunit;

public class StartAndSaveTests : GameTest
{
    [Fact]
    public void SaveDataControllerSavesPlayerDataThatTheNextLoadReadsBack()
    {
        LoadGameScene();
        StaticData.PD.Money = 1234;
        StaticData.PD.CountHealthPackage = 3;
        // The controller saves once its interval (10 s) has passed since the last change.
        EngineLoop.Run(2);
        // Two frames in, the interval hasn't passed, so nothing is saved yet.
        Assert.False(PlayerPrefs.HasKey(StaticData.PlayerDataKey));
        EngineLoop.Run(11 * 30);
        Assert.True(PlayerPrefs.HasKey(StaticData.PlayerDataKey));

        // Money is changed in memory so the load is seen to replace it from the save.
        StaticData.PD.Money = 1;
        StaticData.LoadPlayerData();
        Assert.Equal(1234, StaticData.PD.Money);
        Assert.Equal(3, StaticData.PD.CountHealthPackage);
    }

    [Fact]
    public void StringRecordsAreSavedWithThePlayerData()
    {
        string loaded = null;
        // The record's getter gives the text to save and its setter receives it on load.
        StaticData.AddSaveRecord("garage", s => loaded = s, () => "car:7", true);
        StaticData.SavePlayerData();
        StaticData.LoadPlayerData();
        Assert.Equal("car:7", loaded);
    }

    [Fact]
    public void APauseStopsTimeAndResumesAtTheScaleSetBeforeIt()
    {
        TimeManager.SetScaleTime(0.5f);
        GameController.Pause(true);
        Assert.Equal(0f, Time.timeScale);
        // A scale set during the pause doesn't apply until the pause ends, and then this 1 is used
        // rather than the earlier 0.5.
        TimeManager.SetScaleTime(1f);
        Assert.Equal(0f, Time.timeScale);
        GameController.Pause(false);
        Assert.Equal(1f, Time.timeScale);
    }
}
