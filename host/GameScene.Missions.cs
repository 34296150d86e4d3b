// The start: the mission side of the scene: story and daily mission controllers, the mission start,
// result and reward windows, cutscenes, tutorial and dialogs, with their panels in the canvas.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    private static void BuildMissions(Canvas canvas, UIGamePanel hud, UIPausePanel pause)
    {
        var missions = new GameObject("Missions");
        var ui = canvas.gameObject;
        var menu = pause.gameObject;

        var results = Child(missions, "MissionUI").AddComponent<ControllerMissionUI>();
        results.Completed = Wire(UiChild<UIMissionCompletedInfo>(ui, "MissionCompleted"));
        results.Failed = Wire(UiChild<UIMissionFailedInfo>(ui, "MissionFailed"));
        results.Canceled = Wire(UiChild<UIMissionCanceledInfo>(ui, "MissionCanceled"));
        Set(Child(missions, "StoryMissions").AddComponent<MiniKostilMissionController>(), "m_MissionUI", results);

        Set(Child(missions, "StartMission").AddComponent<ControllerStartMission>(), "m_UI", Wire(UiChild<UIStartMissionWindow>(menu, "StartMissionWindow")));

        var daily = Child(missions, "DailyMissions").AddComponent<DailyMissionController>();
        // The portals' container: hidden while a mission runs, shown again at its end.
        var triggers = Child(missions, "DailyMissionTriggers");
        triggers.AddComponent<DailyMission.DailyMissionMessageReceiver>();
        Set(daily, "MissionTriggersContainerForManualDisable", triggers);
        var list = UiChild<UIDailyMissions>(menu, "DailyMissions");
        Set(list, "m_TemplateCell", Wire(UiChild<SelectableMissionCell>(list.gameObject, "Cell")));
        Set(daily, "missionListUI", Wire(list));
        // The info window holds what it shows of a cell's mission and its BUY; it is hidden till a
        // cell opens it, as the list's own state has it.
        var info = SerializedFields.Get<GameObject>(list, "m_MoreInfoWindow");
        foreach (var field in new[] { "m_ScreenShot", "m_Icon", "m_Coin", "m_NameText", "m_Description", "m_Cost", "m_TutorialCost", "m_BuyButton" })
            SerializedFields.Get<Component>(list, field).transform.SetParent(info.transform, false);
        info.SetActive(false);
        var dailyButton = UiChild<UIDailyMissionButtonPanel>(hud.gameObject, "DailyMissionButton");
        Set(dailyButton, "m_btn", ClickButton(dailyButton.gameObject, "m_btn", dailyButton.ShowList));
        Set(daily, "m_ButtonPanel", Wire(dailyButton));
        // The button is the object of the kind the controller shows and hides; it is hidden while a
        // daily mission runs (no list, no second start) and shown again at its end. A story
        // mission leaves it: mission 2's buy step opens the list.
        Set(dailyButton.gameObject.AddComponent<ObjectSetActiveController>(), "m_Kind", "DailyMissionButton");
        var hiddenInDaily = dailyButton.gameObject.AddComponent<ObjectSetActiveMessageReceiver>();
        Set(hiddenInDaily, "m_ActivatingKind", "DailyMissionButton");
        Set(hiddenInDaily, "m_DailyAndStoryMissions", false);
        Child(missions, "DailyMissionPositions").AddComponent<DailyMission.DailyMissionPositions>();

        Set(Child(missions, "RewardWindow").AddComponent<RewardWindowController>(), "m_UI", RewardWindow(menu));
        Child(missions, "GoldMonsters").AddComponent<PrilaVan.GoldMonstersController>().GoldMonsterMaterial = new Material();

        var cutscene = Child(missions, "Cutscene").AddComponent<CutsceneControl>();
        var cutsceneUi = UiChild<UICutscenePanel>(ui, "CutscenePanel");
        var widgets = UiChild<BlackWidgets>(cutsceneUi.gameObject, "BlackWidgets");
        Set(widgets, "widgets", new[] { UiChild<Image>(widgets.gameObject, "Top").gameObject, UiChild<Image>(widgets.gameObject, "Bottom").gameObject });
        Set(cutsceneUi, "m_BlackWidgets", widgets);
        var bubble = UiChild(cutsceneUi.gameObject, "Bubble");
        UiChild<Text>(bubble, "Text");
        UiChild<Image>(bubble, "Triangle");
        Set(cutsceneUi, "m_Bubble", bubble.AddComponent<Bubble.Bubble>());
        Set(cutsceneUi, "m_AlfaPanel", UiChild<Image>(cutsceneUi.gameObject, "AlphaScreen").gameObject.AddComponent<Tutorial.AlphaScreen>());
        Set(cutscene, "m_UICutscene", Wire(cutsceneUi));
        Set(cutscene, "m_UI", hud.gameObject);
        Set(cutscene, "m_TutorialPanel", Wire(UiChild<Tutorial.TutorialPanel>(ui, "TutorialPanel")));

        BuildMessages(missions, ui, menu);

        var dialogs = Child(missions, "Dialogs").AddComponent<DialogViewer>();
        Set(dialogs, "MacroDialog", Wire(UiChild<UIPanelMacroDialog>(menu, "MacroDialog")));
        Set(dialogs, "MiniDialog", Wire(UiChild<UIPanelMiniDialog>(ui, "MiniDialog")));
    }

    // The user messages (death dialog, hints, offers), and the player's death and respawn with the
    // black screen and damage panel they show.
    private static void BuildMessages(GameObject missions, GameObject ui, GameObject menu)
    {
        var messages = Child(missions, "UserMessages").AddComponent<ManagerUserMessages>();
        Set(messages, "m_UIUserDialogMessagePanel", Message(menu, "DialogMessage", UserMessages.TypeUserMessage.Dialog));
        Set(messages, "m_UIUserTopDialogMessagePanel", Hidden(Message(ui, "TopDialogMessage", UserMessages.TypeUserMessage.TopDialog)));
        var hint = Hidden(Message(ui, "HintMessage", UserMessages.TypeUserMessage.Hint));
        Set(messages, "m_UIUserHintMessagePanel", hint);
        Set(messages, "m_UIUserOfferMessagePanel", OfferMessage(missions, menu, hint));
        Child(missions, "UserDialogMessages").AddComponent<UserMessages.ControllerUserDialogMessage>();

        Child(missions, "Timers").AddComponent<TimerController>();
        var black = UiChild<Image>(ui, "BlackScreen");
        Set(black.gameObject.AddComponent<BlackScreen>(), "Image", black);
        var damage = UiChild<Image>(ui, "VisualDamagePanel").gameObject;
        damage.SetActive(false);
        Set(Child(missions, "PlayerDeath").AddComponent<PlayerDeathController>(), "m_VisualDamagePanel", damage);
        var respawn = Child(missions, "Respawn").AddComponent<DefaultRespawnPlayer>();
        var texts = SerializedFields.Get<TempLocalization>(respawn, "m_Texts");
        texts.Add("Main", SystemLanguage.English, "You died.\n Continue?");
        texts.Add("Restart", SystemLanguage.English, "Restart");
        texts.Add("Accept", SystemLanguage.English, "Free");
        // The death dialog's restart puts the player south of the shops, away from the street's
        // monsters and the missions' places (a story mission's step puts him at its own point).
        Set(respawn, "m_PlayerRespawnPlace", Point(missions, "PlayerRespawnPlace", new Vector3(0f, 0f, -30f)));
        Set(respawn, "m_VisualDamagePanel", damage);
    }

    private static UserMessages.UIUserDialogMessage Message(GameObject menu, string name, UserMessages.TypeUserMessage type)
    {
        var panel = UiChild<UserMessages.UIUserDialogMessage>(menu, name);
        Set(panel, "m_TypeMessage", type);
        Spread(SerializedFields.Get<UIPointerDownUpElements>(Wire(panel), "Buttons"));
        return panel;
    }
}
