using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StorySceneTests : GameTest
{
    private readonly List<string> m_Events = new List<string>();
    private readonly System.IO.StringWriter m_Log = new System.IO.StringWriter();
    private readonly System.IO.TextWriter m_Console = Console.Out;

    public StorySceneTests()
    {
        Console.SetOut(m_Log);
        MiniKostilMissionController.StartMission += OnStart;
        MiniKostilMissionController.FailMission += OnFail;
        MiniKostilMissionController.Restart += OnRestart;
        MiniKostilMissionController.CompleteMission += OnComplete;
    }

    public override void Dispose()
    {
        MiniKostilMissionController.StartMission -= OnStart;
        MiniKostilMissionController.FailMission -= OnFail;
        MiniKostilMissionController.Restart -= OnRestart;
        MiniKostilMissionController.CompleteMission -= OnComplete;
        Console.SetOut(m_Console);
        base.Dispose();
    }

    private void OnStart(string id) => m_Events.Add("Start " + id);
    private void OnFail(string id) => m_Events.Add("Fail " + id);
    private void OnRestart(string id) => m_Events.Add("Restart " + id);
    private void OnComplete(string id) => m_Events.Add("Complete " + id);

    [Fact]
    public void ANewGameBeginsTheTutorialWhoseCutsceneTheUserSkips()
    {
        LoadGameScene(tutorial: true);
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Start Tutorial" }, m_Events);
        Assert.True(GameObject.Find("CutscenePanel").activeInHierarchy);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene1>());
        var music = SerializedFields.Get<AudioSource>(MusicController.I, "m_AS");
        Assert.Equal("Scene1", music.clip.name);
        Assert.True(music.isPlaying);

        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(5);
        Assert.Null(Object.FindObjectOfType<Tutorial.Scene1>());
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene1>());
        Assert.NotNull(GameObject.Find("AttackHint"));
        Assert.Equal(0f, Time.timeScale);

        // The hint takes a press once it has been shown 2 s.
        EngineLoop.Run(70);
        Press(GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject);
        EngineLoop.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("AttackHint"));

        // The fight's music fades in; the settings' music switch mutes it and turns it up again.
        EngineLoop.Run(40);
        Assert.Equal("GameScene1", music.clip.name);
        Assert.Equal(0.3f, music.volume, 3);
        Press(GameObject.Find("ButtonMiniMap").transform.Find("Button0").gameObject);
        var menu = Object.FindObjectOfType<TabButtonsControl>().transform;
        Press(menu.Find("SettingsTab").gameObject);
        EngineLoop.Step();
        Press(menu.Find("Settings/MusicOn").gameObject);
        Assert.Equal(0f, music.volume);
        Press(menu.Find("Settings/MusicOff").gameObject);
        Assert.Equal(0.3f, music.volume, 3);
    }

    [Fact]
    public void TheOpeningCutscenePlaysItsDialogsToItsEndAndHandsOnToTheFirstStep()
    {
        LoadGameScene(tutorial: true);
        EngineLoop.Run(45);
        var bubble = GameObject.Find("CutscenePanel").transform.Find("Bubble");
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Equal("okay", bubble.GetChild(0).GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("Hands"));
        Assert.False(Player.Info.GO.activeSelf);

        EngineLoop.Run(30 * 26);
        Assert.Null(GameObject.Find("Hands"));
        Assert.True(Player.Info.GO.activeSelf);
        Assert.False(GameObject.Find("Canvas").transform.Find("CutscenePanel").gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene1>());
    }

    [Fact]
    public void DyingAfterTheFirstFightFailsTheStepWhoseRestartAtItsRespawnPointPlaysItAgainToTheWalk()
    {
        LoadGameScene(tutorial: true);
        EngineLoop.Run(5);
        SkipTheTutorialsOpening();
        EngineLoop.Run(5);
        var hint = GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject;
        ShootTheFirstFightsZombies();
        EngineLoop.Run(70);
        Press(hint);
        var step = Object.FindObjectOfType<Tutorial.GameScene1>();

        // His kills were crimes to the police (EventsHandlerPolice), whose chase is the police's
        // own job: his stars are let go. On his way to the cops, between the places the step's
        // zombies come from, a car beside him burns out: its blast kills him and pushes the
        // zombies that the restarted step brings there.
        ControllerMiscPolice.I.Stars = 0;
        WalkTo(new Vector3(3f, 0f, -13f));
        WalkTo(new Vector3(3f, 0f, -6f));
        WalkTo(new Vector3(0f, 0f, 1f));
        var car = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderBy(Object.FindObjectsOfType<VehicleInfo>(),
            vehicle => Vector3.Distance(vehicle.transform.position, Player.Info.TF.position)));
        car.transform.position = Player.Info.TF.position + new Vector3(2f, 0f, 0f);
        car.LifeControlVehicle.Kill(null, true);
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Start Tutorial", "Fail Tutorial", "Restart Tutorial" }, m_Events);
        Assert.Contains("<Story><Tutorial><Common><Fail><Tutorial>", m_Log.ToString());
        Assert.True(GameObject.Find("MissionFailed").activeInHierarchy);
        Assert.True(step == null);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene1>());
        Assert.Equal(new Vector3(0f, 0f, -15f), Player.Info.TF.position);

        // The death dialog's restart brings him back where the step put him; the step's attack
        // hint, its three zombies shot, and its move hint give him the stick again.
        RestartFromTheDeathDialog();
        EngineLoop.Run(30 * 2);
        Assert.True(Player.Info.LifeControl.Lived);
        Assert.InRange(Vector3.Distance(new Vector3(0f, 0f, -15f), Player.Info.TF.position), 0f, 0.01f);
        Press(hint);
        EngineLoop.Run(5);
        ShootTheFirstFightsZombies();
        EngineLoop.Run(70);
        Press(hint);
        WalkTo(new Vector3(3f, 0f, -13f));
        Assert.InRange(Vector3.Distance(new Vector3(3f, 0f, -13f), Player.Info.TF.position), 0f, 0.5f);
    }

    // The user, standing (the step hides the stick), shoots the first fight's three zombies with
    // the G-17 the step gives him, aiming at the nearest one's chest, until the move hint shows.
    private static void ShootTheFirstFightsZombies()
    {
        var zombies = GameObject.Find("GameScene1(Clone)").GetComponentsInChildren<LifeControl>();
        var aim = new Aim();
        for (int frame = 0; frame < 30 * 30 && GameObject.Find("MoveHint") == null; frame++)
        {
            var nearest = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(System.Array.FindAll(zombies, zombie => zombie.Lived),
                zombie => Vector3.Distance(zombie.transform.position, Player.Info.TF.position)));
            if (nearest != null) aim.Step(nearest.transform.Find("Hips/Spine/Chest"));
            else aim.Lift();
            EngineLoop.Step();
        }
        aim.Stop();
        Assert.NotNull(GameObject.Find("MoveHint"));
    }

    [Fact]
    public void TheTutorialGoesFromTheFightThroughTheSeatAndDriveHintsToItsFirstReward()
    {
        LoadGameScene(tutorial: true);
        EngineLoop.Run(5);
        var hint = GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject;
        SkipTheTutorialsOpening();
        ShootTheFirstFightsZombies();
        // Each of his kills was a crime to the police (EventsHandlerPolice); their chase is the
        // police's own job, so here his stars are let go.
        ControllerMiscPolice.I.Stars = 0;
        Assert.NotNull(GameObject.Find("MoveHint"));
        EngineLoop.Run(70);
        Press(hint);
        // He walks round the car shop's door, which stands on his way.
        WalkTo(new Vector3(3f, 0f, -13f));
        WalkTo(new Vector3(3f, 0f, -6f));
        WalkTo(new Vector3(0f, 0f, 25f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene2>());
        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(5);
        // Ten zombies come from the road; the cops shoot at them with the player.
        var wave = GameObject.Find("GameScene2(Clone)").GetComponentInChildren<ZombieSpawner.ZombieBoxSpawner>();
        for (int frame = 0; frame < 40 * 30 && Object.FindObjectOfType<Tutorial.GameScene2>() != null; frame += 15, EngineLoop.Run(15))
            foreach (var zombie in wave.GetActiveEnemiesNonOrdered())
                if (zombie.GetComponent<LifeControl>().Lived) zombie.GetComponent<LifeControl>().Kill(Player.Info, true);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene3>());
        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(5);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene3>());
        ControllerMiscPolice.I.Stars = 0;

        // At the car the seat hint shows; pressed, the cop's cutscene hands the car over.
        WalkTo(new Vector3(-6f, 0f, 62f));
        EngineLoop.Run(100);
        Assert.NotNull(GameObject.Find("SeatVehicleHint"));
        Press(hint);
        EngineLoop.Run(7 * 30);
        Assert.NotNull(GameObject.Find("ControlVehicleHint"));
        EngineLoop.Run(70);
        Press(hint);
        // He walks to the door and takes the seat.
        for (int frame = 0; frame < 90 && Player.Info.GetCarControl.GetCurrentVehicle() == null; frame++) EngineLoop.Step();
        var car = Player.Info.GetCarControl.GetCurrentVehicle();
        Assert.Equal("Car", car.transform.parent.name);

        // He parks a few metres from the old man, out of reach of the car's blast should a zombie
        // have set it on fire.
        DriveTo(new Vector3(-13f, 0f, 153f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene5>());
        Assert.Null(Player.Info.GetCarControl.GetCurrentVehicle());

        // The old man greets him; the first reward is taken from its window.
        EngineLoop.Run(9 * 30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene5>());
        int money = PlayerController.I.ControlCurrency.Money;
        TakeTheReward();
        EngineLoop.Run(30);
        Assert.Equal(money + 6000, PlayerController.I.ControlCurrency.Money);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene6>());
    }

    [Fact]
    public void TheCopsCutsceneZombiesGoForTheCopsAndThePlayerLivesThroughIt()
    {
        SkipToTutorialStep("Scene2");
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene2>());
        var health = Player.Info.LifeControl.CurrentHealth;
        var cops = Array.ConvertAll(new[] { "Cop0", "Cop1", "Cop2" }, cop => GameObject.Find("Scene2(Clone)").transform.Find(cop).GetComponent<PrilaVan.IObjectForWaypoint>().Get().transform);
        EngineLoop.Run(13 * 30);
        // The immortal zombie is at the first cop's side, the next one on its way to the third.
        var zombies = Array.FindAll(GameObject.Find("Scene2(Clone)").GetComponentsInChildren<McLifeMover>(), zombie => zombie.GetComponent<LifeControl>().Lived);
        Assert.Equal(2, zombies.Length);
        Assert.Contains(zombies, zombie => zombie.GetTarget() == cops[0] && Vector3.Distance(zombie.transform.position, cops[0].position) < 2f);
        Assert.Contains(zombies, zombie => zombie.GetTarget() == cops[2]);
        EngineLoop.Run(3 * 30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene2>());
        Assert.Equal(health, Player.Info.LifeControl.CurrentHealth);
    }

    [Fact]
    public void ACarBurntOnTheDriveToTheOldManIsReplacedWhenTheStepRestarts()
    {
        SkipToTutorialStep("GameScene4");
        EngineLoop.Run(70);
        Press(GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject);
        EngineLoop.Run(5);
        var car = Player.Info.GetCarControl.GetCurrentVehicle();

        // A second on from the start, gas and right held, the car burns out with him in it; the
        // step restarts with him in a new one where the first stood, which the blast of the cop's
        // car beside it, set off by the first, came before.
        CarButton(1, 0, true);
        CarButton(3, 3, true);
        EngineLoop.Run(30);
        car.LifeControlVehicle.Kill(null, true);
        EngineLoop.Run(5);
        CarButton(1, 0, false);
        CarButton(3, 3, false);
        Assert.Equal("Restart Tutorial", m_Events[m_Events.Count - 1]);
        var again = Player.Info.GetCarControl.GetCurrentVehicle();
        Assert.NotSame(car, again);
        Assert.True(again.LifeControlVehicle.Lived);

        // The death dialog's restart, the driving hint again, and he drives it to the old man.
        RestartFromTheDeathDialog();
        EngineLoop.Run(70);
        var hint = GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject;
        if (hint.activeInHierarchy) Press(hint);
        EngineLoop.Run(5);
        DriveTo(new Vector3(-13f, 0f, 153f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene5>());
        Assert.True(Vector3.Distance(new Vector3(-13f, 0f, 153f), again.transform.position) < 10f);
    }

    [Fact]
    public void TheGunShopsTutorialSellsHimASubmachineGunWhoseRoundsKillTheEntsWavesAndTheirBossOnTheFarm()
    {
        // From the opening straight to the gun shop: the steps between are played above.
        SkipToTutorialStep("GameScene6");
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene6>());
        // The first reward's money.
        PlayerController.I.ControlCurrency.Money = 6000;

        WalkTo(new Vector3(-12f, 0f, -10f));
        EngineLoop.Run(5);
        var tutor = GameObject.Find("WeaponShopTutorial").transform.Find("Buttons");
        foreach (int button in new[] { 0, 1, 2, 3, 3, 3, 3, 3, 4 })
        {
            Press(tutor.GetChild(button).gameObject);
            EngineLoop.Run(2);
        }
        Assert.True(Player.Info.Inventory.Weapons.Check(WeaponsKinds.Stack_1798));
        EngineLoop.Run(30);
        Assert.Null(Object.FindObjectOfType<Tutorial.GameScene6>());
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene7>());
        // The old man's gate, shut while he shopped, opens: its leaves turn on their hinges.
        var gate = GameObject.Find("Story/GrandpaGate").transform;
        Assert.Equal(270f, gate.Find("LeftLeaf").localEulerAngles.y, 1);
        Assert.Equal(90f, gate.Find("RightLeaf").localEulerAngles.y, 1);

        // The old man sends him to his farm, where the Ents come.
        EngineLoop.Run(8 * 30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene7>());
        WalkTo(new Vector3(-60f, 0f, 170f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene8>());
        EngineLoop.Run(7 * 30);
        Assert.NotNull(Object.FindObjectOfType<EDMGameScene1>());
        // The old man's shotgun in his hands has no shells: he takes the submachine gun by the
        // HUD's arrow and shoots them on the rounds he bought: three Ents, then four, then the
        // boss, first, and those that came with him.
        var weapons = PlayerController.I.ControlWeapon;
        for (int i = 0; i < 6 && weapons.CurrentTypeWeapon != WeaponsKinds.Stack_1798; i++)
        {
            Press(UIGamePanel.I.transform.Find("Char/ChooseWeapon/ButtonsChooseWeapon/Button1").gameObject);
            EngineLoop.Run(20);
        }
        Assert.Equal(180, weapons.CurrentWeapon.Ammo.FullAmmo);
        int kills = ShootEnts(30 * 120, () => Object.FindObjectOfType<EDMGameScene2>() != null, bossFirst: true);
        kills += ShootEnts(30 * 120, () => Object.FindObjectOfType<Tutorial.Scene9>() != null, bossFirst: true);
        Assert.True(kills >= 8, kills + " Ents");
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene9>());
    }

    [Fact]
    public void BackAtTheOldMansHeIsRewardedThenBuysAFirstAidKitAndTheTutorialEnds()
    {
        // From the opening straight to the owl in the forest: the steps between are played above.
        SkipToTutorialStep("Scene9");
        var owl = Object.FindObjectOfType<Tutorial.OwlInCutScene>();
        EngineLoop.Run(10 * 30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene9>());
        WalkTo(new Vector3(-10f, 0f, 148f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene10>());

        // The old man's thanks, and his reward taken from its window.
        EngineLoop.Run(6 * 30);
        int money = PlayerController.I.ControlCurrency.Money;
        TakeTheReward();
        EngineLoop.Run(30);
        Assert.Equal(money + 300, PlayerController.I.ControlCurrency.Money);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.AfterScene10>());

        // Hurt by the Ents, he is sent to the aid shop, whose tutorial sells him a kit for the reward.
        EngineLoop.Run(13 * 30);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene11>());
        WalkTo(new Vector3(6f, 0f, -10f));
        EngineLoop.Run(30);
        Press(GameObject.Find("Tutor").GetComponentInChildren<UIPointerDownUpElements>().transform.GetChild(0).gameObject);
        EngineLoop.Run(30);
        Assert.Equal(money, PlayerController.I.ControlCurrency.Money);
        Assert.Equal(new[] { "Start Tutorial", "Complete Tutorial", "Start Mission_2" }, m_Events);
        // The owl, held in the forest, is still there to tell him of the missions to buy.
        Assert.True(owl != null);
    }

    // A new game whose tutorial goes from its opening, skipped, straight to the named step.
    private void SkipToTutorialStep(string name)
    {
        LoadGameScene(tutorial: true);
        var steps = SerializedFields.Get<List<PrilaVan.SubMission>>(Object.FindObjectOfType<PrilaVan.WholeMissionControllerSpawner>(), "m_SubMissions");
        steps.RemoveRange(1, steps.FindIndex(step => step.name == name) - 1);
        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(5);
    }

    [Fact]
    public void OnTheWayToGrandmaTheOwlHoldsOverTheBarrelsAndThenFliesOff()
    {
        SkipToMission2Step("PreSceneMission_2_2");
        var owl = GameObject.Find("Story/Owl").transform;
        var place = SerializedFields.Get<Transform>(Object.FindObjectOfType<PreSceneMission_2_2>(), "owlPlace");
        // At 2.5 s the owl cools down from its flight: it holds at its place.
        EngineLoop.Run(3 * 30);
        Assert.Same(place, owl.parent);
        Assert.Equal(place.position, owl.position);
        // At 12.5 s it flies off to the sky.
        EngineLoop.Run(10 * 30);
        Assert.True(Vector3.Distance(place.position, owl.position) > 5f);
        Assert.DoesNotContain("Exception", m_Log.ToString());
    }

    [Fact]
    public void ABikeBurntOnTheRideHomeFailsTheStepOnceAndTheRestartRidesOnANewOne()
    {
        SkipToMission2Step("GameScene2_5_GoToGrandmaHouse");
        EngineLoop.Run(5);
        var bike = Player.Info.GetCarControl.GetCurrentVehicle();

        // Shot as he sets off, the gas held, the bike blows up and its rider dies with it (his
        // finger's lift goes to the hidden buttons); the restart's new bike, where the first stood,
        // is out of the blast that came with the explosion.
        CarButton(1, 0, true);
        EngineLoop.Run(5);
        bike.LifeControlVehicle.SetDamage(1000f);
        EngineLoop.Run(30);
        CarButton(1, 0, false);
        Assert.Equal(new[] { "Fail Mission_2", "Restart Mission_2" }, m_Events.GetRange(3, m_Events.Count - 3));
        Assert.False(Player.Info.LifeControl.Lived);
        var again = Player.Info.GetCarControl.GetCurrentVehicle();
        Assert.NotSame(bike, again);
        Assert.True(again.LifeControlVehicle.Lived);

        // The death dialog's restart brings him back on it, standing till he presses, and he rides
        // on home.
        RestartFromTheDeathDialog();
        EngineLoop.Run(30 * 2);
        Assert.True(Player.Info.LifeControl.Lived);
        Assert.Same(again, Player.Info.GetCarControl.GetCurrentVehicle());
        var from = again.transform.position;
        EngineLoop.Run(30);
        Assert.InRange(Vector3.Distance(from, again.transform.position), 0f, 0.01f);
        DriveTo(new Vector3(-30f, 0f, 85f));
        Assert.True(Vector3.Distance(from, again.transform.position) > 10f);
    }

    // A new game whose tutorial, its opening skipped, ends at once, and whose mission 2 goes
    // straight to the named step.
    private void SkipToMission2Step(string name)
    {
        LoadGameScene(tutorial: true);
        var tutorial = SerializedFields.Get<List<PrilaVan.SubMission>>(GameObject.Find("TutorialMission").GetComponent<PrilaVan.WholeMissionControllerSpawner>(), "m_SubMissions");
        tutorial.RemoveRange(1, tutorial.Count - 1);
        var steps = SerializedFields.Get<List<PrilaVan.SubMission>>(GameObject.Find("Story").transform.Find("StoryMission2").GetComponent<PrilaVan.WholeMissionControllerSpawner>(), "m_SubMissions");
        steps.RemoveRange(0, steps.FindIndex(step => step.name == name));
        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(5);
    }

    [Fact]
    public void TheTutorialsEndStartsStoryMission2WhichIsPlayedToItsEnd()
    {
        LoadGameScene(tutorial: true);
        // The tutorial from its opening straight to its end: its steps are played above.
        var steps = SerializedFields.Get<List<PrilaVan.SubMission>>(GameObject.Find("TutorialMission").GetComponent<PrilaVan.WholeMissionControllerSpawner>(), "m_SubMissions");
        steps.RemoveRange(1, steps.Count - 1);
        var skip = GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject;
        // The aid shop's door as GameScene11 leaves it, off.
        var aidDoor = GameObject.Find("AidShopDoor");
        aidDoor.SetActive(false);
        Press(skip);
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Start Tutorial", "Complete Tutorial", "Start Mission_2" }, m_Events);

        // The owl comes to tell him of the missions to buy; the door is on again.
        Assert.NotNull(Object.FindObjectOfType<CutSceneMission_TutorialBuyMission>());
        EngineLoop.Run(10 * 30);
        Assert.True(aidDoor.activeSelf);
        Assert.True(Vector3.Distance(new Vector3(8f, 2f, -8f), GameObject.Find("Story/Owl").transform.position) < 0.5f);
        // The hint opens the daily list in its tutorial: grandma's cell, then the buy button over
        // it, marked; short of money, he buys it there, and the list closes.
        PlayerController.I.ControlCurrency.Money = 46;
        Press(GameObject.Find("TutorDailyButton"));
        EngineLoop.Run(5);
        var list = SerializedFields.Get<UIDailyMissions>(DailyMissionController.I, "missionListUI");
        Assert.True(list.gameObject.activeSelf);
        var cells = Object.FindObjectsOfType<SelectableMissionCell>();
        foreach (var cell in cells)
            Assert.Equal(cell.MissionID == 0, SerializedFields.Get<GameObject>(cell, "m_TutorialButtons").activeSelf);
        Press(SerializedFields.Get<GameObject>(System.Array.Find(cells, cell => cell.MissionID == 0), "m_TutorialButtons").transform.GetChild(0).gameObject);
        EngineLoop.Run(2);
        var buy = SerializedFields.Get<GameObject>(list, "m_MoreInfoTutorial");
        Assert.True(buy.activeInHierarchy);
        Press(buy.transform.GetChild(0).gameObject);
        EngineLoop.Run(30);
        Assert.True(DailyMissionController.I.MissionIsBuyed("GrandmaDaily"));
        Assert.Equal(0, PlayerController.I.ControlCurrency.Money);
        Assert.False(list.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<PreSceneMission_2_1>());

        // The cutscenes skipped, the player walks past the shops to the bike, gets on it by the car
        // button, rides to grandma and on to the zombies round her.
        Press(skip);
        EngineLoop.Run(5);
        var moto = GameObject.Find("Story/StoryMission2/Moto").GetComponentInChildren<VehicleInfo>();
        WalkTo(new Vector3(3f, 0f, -13f));
        WalkTo(new Vector3(3f, 0f, -6f));
        WalkTo(new Vector3(-6f, 0f, 40f));
        WalkTo(moto.transform.position + moto.transform.right * 1.5f);
        EngineLoop.Run(15);
        PressCarButton();
        EngineLoop.Run(90);
        Assert.Same(moto, Player.Info.GetCarControl.GetCurrentVehicle());
        DriveTo(new Vector3(-50f, 0f, 40f));
        EngineLoop.Run(30);
        Assert.NotNull(Object.FindObjectOfType<PreSceneMission_2_2>());
        Press(skip);
        EngineLoop.Run(5);
        DriveTo(new Vector3(-60f, 0f, 105f));
        EngineLoop.Run(30);
        Press(skip);
        EngineLoop.Run(5);

        // He gets off by the car button, steps back out of reach of the car's blast should the
        // zombies set it on fire, and kills the zombies as they come, until the step ends. His
        // kills are crimes to the police (EventsHandlerPolice), whose chase is the police's own
        // job: his stars are let go.
        PressCarButton();
        EngineLoop.Run(30);
        WalkTo(moto.transform.position - moto.transform.forward * 10f);
        var horde = GameObject.Find("GameScene2_3_KillZombies(Clone)").GetComponentInChildren<ZombieSpawner.ZombieBoxSpawner>();
        for (int frame = 0; frame < 90 * 30 && Object.FindObjectOfType<GameScene2_3_KillZombies>() != null; frame += 15, EngineLoop.Run(15))
        {
            foreach (var zombie in horde.GetActiveEnemiesNonOrdered())
                if (zombie != null && zombie.GetComponent<LifeControl>().Lived) zombie.GetComponent<LifeControl>().Kill(Player.Info, true);
            ControllerMiscPolice.I.Stars = 0;
        }

        // Grandma asks to be taken home: he walks to her motorbike, gets on it by the car button
        // and takes her there.
        Press(skip);
        EngineLoop.Run(5);
        var bike = GameObject.Find("Story/StoryMission2/Bike").GetComponentInChildren<MotoInfo>();
        WalkTo(bike.transform.position + bike.transform.right * 1.5f);
        EngineLoop.Run(15);
        PressCarButton();
        EngineLoop.Run(90);
        Assert.NotNull(Object.FindObjectOfType<PreSceneMission_2_5>());
        Press(skip);
        EngineLoop.Run(30);
        Assert.Same(bike, Player.Info.GetCarControl.GetCurrentVehicle());
        // His thirty kills were crimes to the police (EventsHandlerPolice), whose chase on the way
        // (shots that kill him, an arrest) is the police's own job: here his stars are let go.
        ControllerMiscPolice.I.Stars = 0;
        // Half way, a police bullet (10) hits the bike: her bike does not fall, and he rides on.
        DriveTo(new Vector3(-40f, 0f, 95f));
        bike.LifeControl.SetDamage(10f);
        DriveTo(new Vector3(-30f, 0f, 85f));
        EngineLoop.Run(30);

        // Grandma thanks him; the last cutscene takes him off the bike.
        Assert.NotNull(Object.FindObjectOfType<PreSceneMission_2_6>());
        Press(skip);
        EngineLoop.Run(5);
        Press(skip);
        EngineLoop.Run(5);
        Assert.Null(Player.Info.GetCarControl.GetCurrentVehicle());
        int money = PlayerController.I.ControlCurrency.Money;
        TakeTheReward();
        EngineLoop.Run(30);
        Assert.Equal(money + 300, PlayerController.I.ControlCurrency.Money);
        Assert.Equal("Complete Mission_2", m_Events[m_Events.Count - 1]);
        // The analytics log both story missions' start and completion, and the owl's cutscenes
        // before mission 2's ride.
        foreach (var logged in new[] { "<Begin><Tutorial>", "<Complete><Tutorial>", "<Begin><Mission_2>", "<Complete><Mission_2>",
            "<BeginCutscene><Катсцена9.3.1>", "<BeginCutscene><Катсцена9.3.2>" })
            Assert.Contains(logged, m_Log.ToString());
        Assert.True(GameObject.Find("MissionCompleted").activeInHierarchy);
        EngineLoop.Run(5 * 30);
        Assert.Null(GameObject.Find("MissionCompleted"));
    }
}
