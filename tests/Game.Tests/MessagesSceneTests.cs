/*
 * Drives the loaded game scene frame by frame through EngineLoop to check its pop-up messages,
 * windows and sounds: the ATM's ad payout and cooldown, the low health and low armour offers, the
 * feedback on a kill, phone calls, ambience, the reward window, cutscene bubbles and mission
 * results. Each test loads the scene and reaches private serialized fields by name through
 * SerializedFields to find the UI it checks. It then acts as a player would, with touches on the
 * stick (WalkAheadTo) and pointer events on button groups (Tap). Its asserts check Time.timeScale,
 * money and which panels are active. Where an ad outcome matters, AdGenerator.SetNextResultForTest
 * is called before LoadGameScene.
 */
using PrilaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UserMessages;
using Xunit;

public class MessagesSceneTests : GameTest
{
    /// <summary>
    /// Read anew at each use, so it always follows the player of the scene that is loaded now.
    /// </summary>
    private static LifeControl PlayerLife => Player.Info.LifeControl;

    [Fact]
    public void AtTheAtmAFinishedAdPaysShowsTheCooldownAndTheAtmOpensAgain()
    {
        // A finished ad is what makes the ATM pay; the next test shows that with no result set the
        // zone never opens.
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        LoadGameScene();
        // m_UI is a private serialized field, so it is read by name, and renaming that field
        // breaks the test at this line.
        var ui = SerializedFields.Get<ATMsUI>(Object.FindObjectOfType<ATMsController>(), "m_UI");
        // The zone's GameObject is kept rather than the TriggerZone, since its activeSelf shows
        // whether the ATM can be used.
        var zone = SerializedFields.Get<TriggerZone>(Object.FindObjectOfType<ATMsReceiver>(), "m_TriggerZone").gameObject;
        // Money is read only after these frames, so the payout asserted below is measured from the
        // value the scene has settled on.
        EngineLoop.Run(35);
        int money = PlayerController.I.ControlCurrency.Money;

        // Walking north to z 12 brings the player into the ATM's trigger zone, and the assert
        // below expects that to open its window.
        WalkAheadTo(12f);
        Assert.True(ui.IsActive);
        // Button 0 of m_Buttons plays the ad; with the Finish result the 5000 is paid within the
        // tap itself, since no frame runs before the checks.
        Tap(SerializedFields.Get<UIPointerDownUpElements>(ui, "m_Buttons"), 0);

        Assert.Equal(money + 5000, PlayerController.I.ControlCurrency.Money);
        Assert.False(ui.IsActive);
        // The zone is off for the cooldown, so standing in or walking back into it can't open the
        // window again.
        Assert.False(zone.activeSelf);
        // 31 frames of 1/30 s pass just over one second, so a countdown from 3:00 reads 2:59.
        EngineLoop.Run(31);
        Assert.Equal("2:59", Object.FindObjectOfType<UIUniversalContainer>().Elements[0].GetComponent<Text>().text);

        // Away from the ATM the 3 minutes of cooldown run out (frames of a second here).
        AwayFromZombies();
        EngineLoop.FrameTime = 1f;
        // With one-second frames, 185 frames cover the 180 s cooldown with a few seconds to spare.
        EngineLoop.Run(185);
        Assert.True(zone.activeSelf);
        // Money is unchanged after the cooldown: the one ad paid only once.
        Assert.Equal(money + 5000, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void WithoutAnAdTheAtmStaysClosedAndPaysNothing()
    {
        // No ad result is set here, so the ATM's trigger zone stays off.
        LoadGameScene();
        var ui = SerializedFields.Get<ATMsUI>(Object.FindObjectOfType<ATMsController>(), "m_UI");
        EngineLoop.Run(35);
        int money = PlayerController.I.ControlCurrency.Money;

        WalkAheadTo(12f);
        Assert.False(SerializedFields.Get<TriggerZone>(Object.FindObjectOfType<ATMsReceiver>(), "m_TriggerZone").gameObject.activeSelf);
        Assert.False(ui.IsActive);
        Assert.Equal(money, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void FacingTheAtmOneWindowOpensAndCloseKeepsItShutWhileHeStandsThere()
    {
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        LoadGameScene();
        var ui = SerializedFields.Get<ATMsUI>(Object.FindObjectOfType<ATMsController>(), "m_UI");
        EngineLoop.Run(35);

        WalkAheadTo(12f);
        Assert.True(ui.IsActive);
        // The close button is tapped instead of the ad button.
        Tap(SerializedFields.Get<UIPointerDownUpElements>(ui, "m_CloseButton"), 0);
        // Each of 90 frames (3 s) is checked, so a window that reopens for a single frame, or a
        // pause left behind, fails the test.
        for (int frame = 0; frame < 90; frame++)
        {
            EngineLoop.Step();
            Assert.False(ui.IsActive);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void ASkippedAdAtTheAtmPaysNothingAndKeepsItOpen()
    {
        // Skip is the ad result whose reward is withheld.
        AdGenerator.SetNextResultForTest(AdStateResult.Skip);
        LoadGameScene();
        var ui = SerializedFields.Get<ATMsUI>(Object.FindObjectOfType<ATMsController>(), "m_UI");
        EngineLoop.Run(35);
        int money = PlayerController.I.ControlCurrency.Money;

        WalkAheadTo(12f);
        Tap(SerializedFields.Get<UIPointerDownUpElements>(ui, "m_Buttons"), 0);
        // The window stays up and the zone stays on, so the player can try the ad again.
        Assert.True(ui.IsActive);
        Assert.True(SerializedFields.Get<TriggerZone>(Object.FindObjectOfType<ATMsReceiver>(), "m_TriggerZone").gameObject.activeSelf);
        Assert.Equal(money, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void LowHealthIsOfferedAFillAndTheGameGoesOnWhicheverButtonIsPressed()
    {
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        LoadGameScene();
        AwayFromZombies();
        // This panel holds the messages that pause the game; the non-pausing hint of the armour
        // test is the other field, m_UIUserHintMessagePanel.
        var dialog = (UIUserDialogMessage)SerializedFields.Get(Object.FindObjectOfType<ManagerUserMessages>(), "m_UIUserDialogMessagePanel");
        var buttons = SerializedFields.Get<UIPointerDownUpElements>(dialog, "Buttons");

        // Button 0 then button 1 on the same scene: per the last assert, 0 leaves health as it was
        // and 1 fills it to MaxHealth.
        foreach (int button in new[] { 0, 1 })
        {
            // Damage of 80% of the current health leaves 20%, e.g. 100 health takes 80 and 20
            // remains.
            PlayerLife.SetDamage(PlayerLife.CurrentHealth * 0.8f);
            float health = PlayerLife.CurrentHealth;
            // One frame is enough for the offer to appear and pause the game with timeScale 0.
            EngineLoop.Step();
            Assert.True(dialog.IsActive);
            Assert.Equal(0f, Time.timeScale);

            Tap(buttons, button);
            // A frame after either tap the dialog is gone and the game runs again.
            EngineLoop.Step();
            Assert.False(dialog.IsActive);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(button == 1 ? PlayerLife.MaxHealth : health, PlayerLife.CurrentHealth);
            // The health offer waits 30 s before it is made again (frames of a second here).
            EngineLoop.FrameTime = 1f;
            // 31 one-second frames pass the 30 s wait, so the next turn of the loop gets the offer
            // again; frame time then goes back to 1/30 s for that turn.
            EngineLoop.Run(31);
            EngineLoop.FrameTime = 1f / 30f;
        }
    }

    [Fact]
    public void LowArmourIsOfferedByAHintThatFillsItWithoutPausing()
    {
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        LoadGameScene();
        // Five frames let the scene start before armour is set.
        EngineLoop.Run(5);
        var hint = (UIUserDialogMessage)SerializedFields.Get(Object.FindObjectOfType<ManagerUserMessages>(), "m_UIUserHintMessagePanel");
        // Armour is put at a known 100 so the 80 damage below lowers it and the final assert can
        // expect a refill to 100.
        PlayerLife.SetArmor(100f, 0f, 100f);

        PlayerLife.SetDamage(80f);
        EngineLoop.Step();
        Assert.True(hint.IsActive);
        // Unlike the health dialog, the hint leaves timeScale at 1.
        Assert.Equal(1f, Time.timeScale);
        // Button 1 fills armour within the tap, since no frame runs before the checks.
        Tap(SerializedFields.Get<UIPointerDownUpElements>(hint, "Buttons"), 1);
        Assert.False(hint.IsActive);
        Assert.Equal(100f, PlayerLife.ArmorPoints.Value);
    }

    [Fact]
    public void ThePlayersKillFloatsOverTheTownsmanWhoCriesAndTheSirenSoundsAtOneStar()
    {
        LoadGameScene();
        // Two seconds of frames let the townspeople be in place before one is picked.
        EngineLoop.Run(60);
        // A townsman (not a cop) who is not speaking now.
        var townsman = System.Array.Find(Object.FindObjectsOfType<NPC_HumanAI_Townspeople>(), t => t.name.StartsWith("Townsman") && !t.GetComponent<AudioSource>().isPlaying);
        // Array.Find gives null when no townsman qualifies, and the test then fails here.
        var life = townsman.GetComponent<LifeControl>();
        var voice = townsman.GetComponent<AudioSource>();
        // The siren's source is read from SoundPolice's private field so its playing state can be
        // checked; it must be silent before the kill.
        var siren = SerializedFields.Get<AudioSource>(Object.FindObjectOfType<SoundPolice>(), "source");
        Assert.False(siren.isPlaying);

        float health = life.CurrentHealth;
        // The damage equals the whole health and names the player as Owner, so the kill counts as
        // the player's and raises the police stars to one.
        life.SetDamage(new IncomeDamageInfo { InDmg = health, ReceivedDmg = health, Owner = Player.Info });
        EngineLoop.Step();
        // The floating text is the damage cast to int with a minus sign, e.g. 100 health shows
        // -100; the cast drops any fraction.
        Assert.Equal("-" + (int)health, Object.FindObjectOfType<UITakenFlyView>().GetComponentInChildren<Text>().text);
        // Three more frames let the death cry and the siren start.
        EngineLoop.Run(3);
        Assert.True(voice.isPlaying);
        Assert.StartsWith("death", voice.clip.name);
        Assert.Equal(1, ControllerMiscPolice.I.Stars);
        Assert.True(siren.isPlaying);
        Assert.NotNull(siren.clip);
    }

    [Fact]
    public void APhoneCallIsRejectedThenAnswered()
    {
        LoadGameScene();
        AwayFromZombies();
        var phone = Object.FindObjectOfType<MobilePhoneUI>();
        int rejected = 0, answered = 0;
        // The counters show which of the caller's events fired; each must fire exactly once.
        MobilePhoneControl.I.AddCallerToList(new Caller("Grandma") { RejectTalkingEvent = () => rejected++, StartTalkingEvent = () => answered++ });

        // Six seconds of frames pass before the first ring is checked.
        EngineLoop.Run(6 * 30);
        Assert.True(phone.MobilePhonePanel.activeSelf);
        Assert.Equal("Grandma", phone.CallerNameText.text);
        Assert.True(phone.GetComponent<AudioSource>().isPlaying);
        // Button 1 rejects the call and button 0, tapped later, answers it.
        Tap(phone.Buttons, 1);
        Assert.False(phone.MobilePhonePanel.activeSelf);
        Assert.Equal(1, rejected);

        // The caller rings again after 30 s.
        EngineLoop.Run(31 * 30);
        Assert.True(phone.MobilePhonePanel.activeSelf);
        Tap(phone.Buttons, 0);
        Assert.False(phone.MobilePhonePanel.activeSelf);
        Assert.Equal(1, answered);

        // A caller who came during the talk rings 30 s after it ends.
        MobilePhoneControl.I.AddCallerToList(new Caller("Boss"));
        EngineLoop.Run(31 * 30);
        Assert.True(phone.MobilePhonePanel.activeSelf);
        Assert.Equal("Boss", phone.CallerNameText.text);
    }

    [Fact]
    public void TheAmbienceChangesFromTheCityToTheForest()
    {
        LoadGameScene();
        // One second in, the ambience is playing the City clip.
        EngineLoop.Run(30);
        var ambience = (AudioSource)SerializedFields.Get(Object.FindObjectOfType<EnvironmentSoundComponent>(), "m_AS");
        Assert.True(ambience.isPlaying);
        Assert.Equal("City", ambience.clip.name);

        // Walking to z 22 takes the player into the forest, and 45 more frames let the ambience
        // switch clips.
        WalkAheadTo(22f);
        EngineLoop.Run(45);
        Assert.True(ambience.isPlaying);
        Assert.Equal("Forest", ambience.clip.name);
    }

    [Fact]
    public void TheRewardWindowShowsItsBubbleAndPaysTheReward()
    {
        LoadGameScene();
        // The window is found through RewardWindowController's own m_UI field rather than a search
        // of the scene.
        var ui = SerializedFields.Get<RewardWindowUI>(RewardWindowController.I, "m_UI");
        int money = PlayerController.I.ControlCurrency.Money;

        // Only the first value is seen to be paid, as money goes up by 100.
        RewardWindowController.I.Show(100, 500);
        Assert.True(ui.IsActive);
        Assert.Equal(0f, Time.timeScale);
        Assert.NotEmpty(SerializedFields.Get<Text>(ui, "m_BubbleText").text);
        // Taking the reward pays it and ends the pause together.
        TakeTheReward();
        Assert.False(ui.IsActive);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(money + 100, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void ACutscenesBubbleIsPlacedOnTheCutsceneCamerasScreen()
    {
        LoadGameScene();
        // As a cutscene starts: its panel shows.
        SerializedFields.Get<UICutscenePanel>(CutsceneControl.I, "m_UICutscene").SetActive(true);
        // The saved bubble sits at the centre of a 1920 by 1080 screen; it is expected at half of
        // the actual Screen.width, whatever that is.
        var saver = new Bubble.BubbleSaver { MainPosition = new Vector3(960f, 540f, 0f), MainScale = Vector3.one, TriScale = Vector3.one, SWidth = 1920f, SHeight = 1080f };

        // The position goes into InnerBubblePos as JSON written by JsonUtility.
        CutsceneControl.I.ShowBubble("Hello", 2f, new InnerBubblePos(JsonUtility.ToJson(saver), SimsTalkType.Grandma));
        var bubble = Object.FindObjectOfType<Bubble.Bubble>();
        // With the cutscene panel active, the cutscene camera is the one the bubble is placed on.
        Assert.Equal((int)CameraType.CutScene, CameraUtillity.GetManageCutSceneCamera().ID);
        Assert.Equal(Screen.width / 2f, bubble.Main.position.x, 1);
        // The text shows in lower case although Hello was passed.
        Assert.Equal("hello", bubble.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void AMissionResultShowsOnTheGameCanvasAndHidesByItself()
    {
        LoadGameScene();
        var completed = Object.FindObjectOfType<ControllerMissionUI>().Completed;

        // Set(100) shows the completed panel without pausing the game.
        completed.Set(100);
        EngineLoop.Run(30);
        Assert.True(completed.IsActive);
        Assert.Equal(1f, Time.timeScale);
        // Five more seconds and the panel has hidden itself.
        EngineLoop.Run(5 * 30);
        Assert.False(completed.IsActive);

        // After a death and the death dialog's restart, a failure shows and the player dies again
        // meanwhile: the panel waits out his death's slow time and dialog (the game's time stands),
        // then hides.
        AwayFromZombies();
        PlayerLife.Kill(null, true);
        // Four seconds let the death's slow time pass and the death dialog come up.
        EngineLoop.Run(4 * 30);
        var dialog = (UIUserDialogMessage)SerializedFields.Get(Object.FindObjectOfType<ManagerUserMessages>(), "m_UIUserDialogMessagePanel");
        // Button 0 of the death dialog is the restart.
        Tap(SerializedFields.Get<UIPointerDownUpElements>(dialog, "Buttons"), 0);
        EngineLoop.Run(2 * 30);
        var failed = Object.FindObjectOfType<ControllerMissionUI>().Failed;
        // The failure is shown with no value.
        failed.Set(null);
        // The second death comes while the failure panel is still up.
        PlayerLife.Kill(null, true);
        EngineLoop.Run(4 * 30);
        Tap(SerializedFields.Get<UIPointerDownUpElements>(dialog, "Buttons"), 0);
        EngineLoop.Run(5 * 30);
        // The panel has hidden itself, having waited while time stood during the second death.
        Assert.False(failed.IsActive);
    }

    // The player taken for a long wait to a corner of the city, where the zombies take minutes to come.
    private static void AwayFromZombies()
    {
        Player.Info.transform.position = new Vector3(-480f, 0f, -480f);
        // Two frames let the move take effect before the test goes on.
        EngineLoop.Run(2);
    }

    // The stick pushed full ahead (the camera looks north) until the player is past z or the game
    // pauses, then let go.
    private static void WalkAheadTo(float z)
    {
        // A touch begins at (200, 200) and moves to (200, 700), 500 pixels straight up the screen,
        // which the stick reads as ahead.
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 700, TouchPhase.Moved);
        // The walk stops after 300 frames (10 s), once z passes the target, or when timeScale
        // falls to 0 because a window paused the game, so a stuck player or a pause can't hang the
        // test.
        for (int i = 0; i < 300 && Player.Info.TF.position.z < z && Time.timeScale > 0f; i++)
            EngineLoop.Step();
        // Clearing the touches lets go of the stick, and one more frame applies it.
        Input.SetTouches();
        EngineLoop.Step();
    }

    // A tap on press area id of a group, at its trigger's centre.
    private static void Tap(UIPointerDownUpElements buttons, int id)
    {
        // The child at index id is the press area, and its world position is where the pointer
        // lands.
        var at = new PointerEventData(EventSystem.current) { position = buttons.transform.GetChild(id).position };
        // Down then up go to the group itself, which handles the events and works out the area
        // from the position.
        ExecuteEvents.Execute(buttons.gameObject, at, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(buttons.gameObject, at, ExecuteEvents.pointerUpHandler);
    }
}
