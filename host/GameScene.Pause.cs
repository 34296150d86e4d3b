// The start: the pause menu's own controls (close, reload, and the settings tab with sound, music
// and the look sliders of the Sensitivity in GameScene.Controls), and the analytics that report
// the play-time periods and the game's events.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class GameScene
{
    private static void BuildSettings(UIPausePanel pause)
    {
        var info = pause.GetComponentInChildren<TabButtonsControl>(true);
        ClickButton(info.gameObject, "Close", () => info.Active(false));
        ClickButton(info.gameObject, "Reload", info.OnClickButtonReload);

        var tab = UiChild<Image>(info.gameObject, "SettingsTab").gameObject.AddComponent<TabButton>();
        tab.Panel = UiChild(info.gameObject, "Settings");
        info.TabButtons = info.TabButtons.Append(tab).ToArray();
        var settings = tab.Panel.AddComponent<SettingsPanel>();
        Set(settings, "SoundOnButton", ClickButton(tab.Panel, "SoundOn", settings.SwitchSound));
        Set(settings, "SoundOffButton", ClickButton(tab.Panel, "SoundOff", settings.SwitchSound));
        Set(settings, "MusicOnButton", ClickButton(tab.Panel, "MusicOn", settings.SwitchMusic));
        Set(settings, "MusicOffButton", ClickButton(tab.Panel, "MusicOff", settings.SwitchMusic));
        Set(settings, "m_LookSlider", UiChild<Slider>(tab.Panel, "LookSlider"));
        Set(settings, "m_LookAttackSlider", UiChild<Slider>(tab.Panel, "LookAttackSlider"));

        new GameObject("GameAnalytic").AddComponent<GameAnalytic.MainAnalytic>();
        // Play time is reported as it passes each of these marks (seconds).
        var time = new GameObject("AnalyticGameTime");
        var periods = time.AddComponent<ComponentPeriods>();
        Set(periods, "m_Timers", new[] { 10f, 30f, 60f, 300f, 600f, 1800f, 3600f });
        Set(time.AddComponent<AnalyticGameTime>(), "m_PeriodsControl", periods);
    }

    // A Button (on an image) whose onClick calls the given method.
    private static GameObject ClickButton(GameObject parent, string name, UnityAction onClick)
    {
        var button = UiChild<Image>(parent, name).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button.gameObject;
    }
}
