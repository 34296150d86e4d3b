/*
 * Drives the pause menu of the loaded game scene and checks that pausing, reloading, settings and
 * saved progress hold across a reload and across a quit and a new start. OpenMenu presses the
 * mini-map button and MenuChild finds controls under the menu by path, so a test clicks through
 * the same objects a player would. A new start is made of EngineLoop.Quit, EngineLoop.Reset,
 * StaticData.LoadPlayerData and LoadGameScene in that order. The volumes and sensitivities are
 * statics that outlive the scene, so Dispose resets them with SceneSettings.
 */
using System;
using Object = UnityEngine.Object;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseSceneTests : GameTest
{
    [Fact]
    public void TheMapButtonPausesIntoTheMenuAndItsCloseButtonRunsTheGameAgain()
    {
        LoadGameScene();
        OpenMenu();
        Assert.True(GameController.Paused);
        Assert.Equal(0f, Time.timeScale);

        Press(MenuChild("Close"));
        Assert.False(GameController.Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Object.FindObjectOfType<UIGamePanel>() != null);
    }

    [Fact]
    public void ReloadFromTheMenuSavesAndRunsTheGameAgainAfterTheLoadingPanel()
    {
        LoadGameScene();
        // The old player is kept so that, after the reload, it can be seen to have been destroyed.
        var oldPlayer = Player.Info;
        // The extra 77 is what the reload must save.
        MonoSingleton<PlayerController>.I.ControlCurrency.Money += 77;
        OpenMenu();
        Press(MenuChild("Reload"));
        // The data is saved during the press, before any frame runs.
        Assert.True(PlayerPrefs.HasKey(StaticData.PlayerDataKey));
        var loading = Object.FindObjectOfType<UIPanelLoading>();
        Assert.Equal("0%", loading.LoadPercent.text);

        EngineLoop.Run(3);
        // Unity's == null is true for destroyed objects: after three frames the loading panel and
        // the old player are gone.
        Assert.True(loading == null && oldPlayer == null);
        Assert.False(GameController.Paused);
        Assert.Equal(1f, Time.timeScale);
        // Time moving on shows the game really runs, not only that timeScale is 1.
        float time = Time.time;
        EngineLoop.Run(3);
        Assert.True(Time.time > time);
        StaticData.LoadPlayerData();
        Assert.Equal(77, StaticData.PD.Money);
    }

    [Fact]
    public void SoundMusicAndLookSettingsTakeEffectAndStayAfterARestartAndANewStart()
    {
        LoadGameScene();
        OpenMenu();
        Press(MenuChild("SettingsTab"));
        EngineLoop.Step();
        // Pressing SoundOn mutes (0) and SoundOff restores (1); MusicOn likewise mutes music and
        // leaves MusicOff shown.
        Press(MenuChild("Settings/SoundOn"));
        Assert.Equal(0f, AudioController.SoundVolume);
        Press(MenuChild("Settings/SoundOff"));
        Assert.Equal(1f, AudioController.SoundVolume);
        Press(MenuChild("Settings/MusicOn"));
        Assert.Equal(0f, AudioController.MusicVolume);
        Assert.True(MenuChild("Settings/MusicOff").activeSelf);
        // Dragging the sliders.
        MenuChild("Settings/LookSlider").GetComponent<Slider>().value = 2f;
        MenuChild("Settings/LookAttackSlider").GetComponent<Slider>().value = 0.25f;
        // The sliders set LookY and LookAttackX at once.
        Assert.Equal(2f, LookSensitivity.LookY);
        Assert.Equal(0.25f, LookSensitivity.LookAttackX);

        // The new game begins the tutorial again.
        Press(MenuChild("Reload"));
        EngineLoop.Run(3);
        SkipTheTutorialsOpening();
        EngineLoop.Step();
        // The settings survive the reload within the same run.
        AssertSettingsShown();

        EngineLoop.Quit();
        EngineLoop.Reset();
        // The statics go back to a new process's values first, so only the saved data can bring
        // the settings back.
        SceneSettings();
        StaticData.LoadPlayerData();
        LoadGameScene();
        AssertSettingsShown();
    }

    [Fact]
    public void MoneyGemsWeaponsHealthAndArmourSavedOnQuitComeBackOnTheNextStart()
    {
        LoadGameScene();
        var control = MonoSingleton<PlayerController>.I;
        control.ControlCurrency.Money += 500;
        control.ControlCurrency.Gems += 7;
        control.ControlWeapon.AddWeapon(WeaponsKinds.G_17);
        PackagesControl.I.AddPackage(TypePackage.ArmorKit, 1);
        PackagesControl.I.UseArmorPackage();
        // Only this first hit skips armour; the asserts after the restart expect health at 70 and
        // armour at 60.
        Player.Info.LifeControl.SetDamage(new IncomeDamageInfo { ReceivedDmg = 30f, IgnoreArmor = true });
        Player.Info.LifeControl.SetDamage(40f);
        EngineLoop.Quit();

        EngineLoop.Reset();
        StaticData.LoadPlayerData();
        LoadGameScene();
        control = MonoSingleton<PlayerController>.I;
        Assert.Equal(500, control.ControlCurrency.Money);
        Assert.Equal(7, control.ControlCurrency.Gems);
        Assert.True(Player.Info.Inventory.Weapons.Check(WeaponsKinds.G_17));
        Assert.Equal(70f, Player.Info.LifeControl.CurrentHealth);
        Assert.Equal(60f, Player.Info.LifeControl.ArmorPoints.Value);
    }

    [Fact]
    public void TheLogShowsThePlayTimePeriodsAndTheGamesEvents()
    {
        // A new process: the play-time analytics subscribe once per process.
        typeof(AnalyticGameTime).GetField("m_IsInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured because the analytics write their events there.
        Console.SetOut(log);
        try
        {
            LoadGameScene();
            PackagesControl.I.AddPackage(TypePackage.AidKit, 1);
            Player.Info.LifeControl.SetDamage(50f);
            PackagesControl.I.UseHealthPackage();
            // Eleven seconds pass the end of the first play-time period, 0 to 10 s.
            EngineLoop.Run(11 * 30);
        }
        finally
        {
            // The console is restored even if a step throws, so later tests write to the real one.
            Console.SetOut(console);
        }
        Assert.Contains("UserAnalytics: <GAME_TIME_END 0-10 sec>", log.ToString());
        Assert.Contains("AidKit", log.ToString());
    }

    [Fact]
    public void TheDailyMissionsButtonOfTheHudShowsTheList()
    {
        LoadGameScene();
        EngineLoop.Run(5);
        var panel = Object.FindObjectOfType<UIDailyMissionButtonPanel>();
        // The button is found under the panel by the child name m_btn.
        Press(panel.transform.Find("m_btn").gameObject);
        Assert.True(Object.FindObjectOfType<UIDailyMissions>().IsActive);
        Assert.False(panel.gameObject.activeSelf);
    }

    public override void Dispose()
    {
        SceneSettings();
        base.Dispose();
    }

    // The volumes and look sensitivity (statics, set up by the scene's Sensitivity) that a new
    // process starts from before it reads the data folder; the next test starts from them too.
    private static void SceneSettings()
    {
        AudioController.SetVolume(1f, 1f);
        LookSensitivity.SetLookInfo(1f, 1f);
        LookSensitivity.SetLookAttackInfo(0.5f, 0.5f);
    }

    private static void OpenMenu()
    {
        // The map button is the child Button0 under ButtonMiniMap.
        Press(GameObject.Find("ButtonMiniMap").transform.Find("Button0").gameObject);
        Assert.True(Object.FindObjectOfType<TabButtonsControl>().IsActive);
    }

    private static GameObject MenuChild(string path)
    {
        return Object.FindObjectOfType<TabButtonsControl>().transform.Find(path).gameObject;
    }

    private static void AssertSettingsShown()
    {
        Assert.Equal(1f, AudioController.SoundVolume);
        Assert.Equal(0f, AudioController.MusicVolume);
        OpenMenu();
        Press(MenuChild("SettingsTab"));
        // A frame lets the settings tab show its controls before they are read.
        EngineLoop.Step();
        Assert.True(MenuChild("Settings/MusicOff").activeSelf);
        Assert.Equal(2f, MenuChild("Settings/LookSlider").GetComponent<Slider>().value);
        Assert.Equal(0.25f, MenuChild("Settings/LookAttackSlider").GetComponent<Slider>().value);
    }
}
