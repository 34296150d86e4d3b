using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartAndSaveTests : GameTest
{
    [Fact]
    public void SaveDataControllerSavesPlayerDataThatTheNextLoadReadsBack()
    {
        EngineLoop.Build(() => new GameObject("Save").AddComponent<SaveDataController>());
        EngineLoop.Step();
        StaticData.PD.Money = 1234;
        StaticData.PD.CountHealthPackage = 3;
        // The controller saves once its interval (10 s) has passed since the last change.
        EngineLoop.Run(2);
        Assert.False(PlayerPrefs.HasKey(StaticData.PlayerDataKey));
        EngineLoop.Run(11 * 30);
        Assert.True(PlayerPrefs.HasKey(StaticData.PlayerDataKey));

        StaticData.PD.Money = 1;
        StaticData.LoadPlayerData();
        Assert.Equal(1234, StaticData.PD.Money);
        Assert.Equal(3, StaticData.PD.CountHealthPackage);
    }

    [Fact]
    public void StringRecordsAreSavedWithThePlayerData()
    {
        string loaded = null;
        StaticData.AddSaveRecord("garage", s => loaded = s, () => "car:7", true);
        StaticData.SavePlayerData();
        StaticData.LoadPlayerData();
        Assert.Equal("car:7", loaded);
    }

    [Fact]
    public void RestartSavesAndReloadsTheGameSceneUnderTheLoadingPanel()
    {
        int builds = 0;
        SceneManager.Register(2, "Game", () =>
        {
            builds++;
            new GameObject("GameController").AddComponent<GameController>();
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            var menu = canvas.gameObject.AddComponent<GameMenu>();
            menu.enabled = false;
            menu.Canvas = canvas;
            menu.CanvasRoot = canvas.GetComponent<RectTransform>();
        });
        EngineLoop.Build(() =>
        {
            var panel = new GameObject("LoadingPanel", typeof(RectTransform)).AddComponent<UIPanelLoading>();
            panel.LoadPercent = Child<Text>(panel, "Percent");
            panel.LoadText = Child<Text>(panel, "Text");
            panel.LoadSlider = Child<Slider>(panel, "Slider");
            Resources.Register("UI/LoadingPanel", panel.gameObject);
        });
        SceneManager.LoadScene(2);
        EngineLoop.Step();
        StaticData.PD.Money = 77;

        GameController.RESTART();
        Assert.True(PlayerPrefs.HasKey(StaticData.PlayerDataKey));
        var loading = Object.FindObjectOfType<UIPanelLoading>();
        Assert.Equal("0%", loading.LoadPercent.text);

        EngineLoop.Run(2);
        Assert.Equal(2, builds);
        Assert.True(loading == null);
        Assert.Single(Object.FindObjectsOfType<GameController>());
        StaticData.LoadPlayerData();
        Assert.Equal(77, StaticData.PD.Money);
    }

    [Fact]
    public void APauseStopsTimeAndResumesAtTheScaleSetBeforeIt()
    {
        TimeManager.SetScaleTime(0.5f);
        GameController.Pause(true);
        Assert.Equal(0f, Time.timeScale);
        TimeManager.SetScaleTime(1f);
        Assert.Equal(0f, Time.timeScale);
        GameController.Pause(false);
        Assert.Equal(1f, Time.timeScale);
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
