using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The daily missions in the game scene that host/ builds: the list, buying, starting from the list
/// and from a portal, and each mission played to its end.
/// </summary>
public class DailySceneTests : GameTest
{
    private static int Money
    {
        get => PlayerController.I.ControlCurrency.Money;
        set => PlayerController.I.ControlCurrency.Money = value;
    }

    [Fact]
    public void TheListRefusesAMissionTheUserCantPayForSellsItAndOffersToStartIt()
    {
        LoadGameScene();
        EngineLoop.Run(5);
        OpenList();
        var cells = Object.FindObjectsOfType<SelectableMissionCell>().Where(c => c.MissionID >= 0).OrderBy(c => c.MissionID).ToArray();
        Assert.Equal(7, cells.Length);
        Assert.Equal(SelectableMissionCell.CanBuy, cells[0].State);
        Assert.Equal(SelectableMissionCell.Closed, cells[1].State);

        var buy = Field<UIPointerDownUpElements>(List, "m_BuyButton");
        var exit = Field<PauseTopPanelSettings>(List, "m_PauseTopPanel").m_ExitButton;
        Assert.False(buy.gameObject.activeInHierarchy);

        Money = 50;
        Tap(Field<UIPointerDownUpElements>(cells[0], "m_Buttons"), 0);
        Tap(buy, 0);
        Assert.False(DailyMissionController.I.MissionIsBuyed("GrandmaDaily"));

        // The exit's first tap hides the info window with its BUY: a press there buys nothing.
        Money = 150;
        Tap(exit, 0);
        Tap(Field<UIPointerDownUpElements>(cells[0], "m_Buttons"), 0);
        Tap(exit, 0);
        Assert.True(List.gameObject.activeSelf);
        Assert.False(buy.gameObject.activeInHierarchy);
        Tap(buy, 0);
        Assert.False(DailyMissionController.I.MissionIsBuyed("GrandmaDaily"));
        Tap(Field<UIPointerDownUpElements>(cells[0], "m_Buttons"), 0);
        Tap(buy, 0);
        Assert.True(DailyMissionController.I.MissionIsBuyed("GrandmaDaily"));
        Assert.Equal(50, Money);
        Assert.Equal(SelectableMissionCell.Opened, cells[0].State);
        Assert.Equal(SelectableMissionCell.CanBuy, cells[1].State);

        Tap(Field<UIPointerDownUpElements>(cells[0], "m_Buttons"), 0);
        Assert.False(List.gameObject.activeSelf);
        Assert.True(StartWindowShown);
        Tap(Field<UIPointerDownUpElements>(Field<UIStartMissionWindow>(ControllerStartMission.I, "m_UI"), "m_Buttons"), 3);
        Assert.False(GameController.Paused);
    }

    [Fact]
    public void RescueNpc0IsPlayedToItsRewardAndThenWaitsOutItsCooldown()
    {
        LoadGameScene();
        Money = 1000;
        Buy(0, 1, 2);
        int paid = Money;
        StartFromList(2);
        WatchCutscenes();
        var zombies = Object.FindObjectOfType<GameScene_D_RNPC0_1_RescueNPC>().GetComponentInChildren<ZombieSpawner.ZombieMainSpawner>();
        // The player walks to the policeman by the stick: the zombies come when he is there.
        WalkTo(new Vector3(-40f, 0f, 20f));
        Assert.Empty(zombies.GetEnemies);
        WalkTo(new Vector3(-40f, 0f, 27f));
        EngineLoop.Run(30);
        Assert.NotEmpty(zombies.GetEnemies);
        // He shoots them on the policeman with the gun a user has (the shop's pistol), aiming at the
        // middle of the nearest, until the reward: the policeman lives.
        var policeman = Object.FindObjectOfType<GameScene_D_RNPC0_1_RescueNPC>().GetComponentInChildren<ImprovedAICharacterControl>().GetComponent<LifeControl>();
        Take(WeaponsKinds.G_17, 51);
        ShootUntilTheReward(McLife.Zombie, 30 * 60);
        Assert.True(RewardShown);
        Assert.True(policeman.Lived);
        TakeReward();
        Assert.Equal(paid + 350, Money);

        // On cooldown for 600 s a mission bought: the cell shows its minutes and refuses a start,
        // the portal is closed under its countdown and takes the player in no more.
        OpenList();
        Assert.Equal(SelectableMissionCell.Timer, Cell(2).State);
        Assert.Matches(@"^29:\d\d$", Field<UnityEngine.UI.Text>(Cell(2), "m_ButtonTimer").text);
        Tap(Field<UIPointerDownUpElements>(Cell(2), "m_Buttons"), 0);
        Assert.True(List.gameObject.activeSelf);
        CloseList();
        EngineLoop.Run(2);
        var portal = GameObject.Find("Portal_RescueNPC0Daily");
        Assert.True(portal.transform.Find("Inactive").gameObject.activeSelf);
        Assert.Matches(@"^00:29:\d\d$", Field<UnityEngine.UI.Text>(portal.GetComponent<DailyMissionPortalInfo>(), "m_TimerText").text);
        Player.CurrentObjectPlayerControl.position = portal.transform.position;
        EngineLoop.Run(3);
        Assert.False(StartWindowShown);

        // He comes back to the game when the half hour has passed: the portal and the cell are
        // open again.
        ComeBackAfterTheCooldown("RescueNPC0Daily");
        Assert.True(GameObject.Find("Portal_RescueNPC0Daily").transform.Find("Active").gameObject.activeSelf);
        OpenList();
        Assert.Equal(SelectableMissionCell.Opened, Cell(2).State);
        CloseList();
    }

    [Fact]
    public void RescueNpc1StartsFromItsPortalAndEndsAtItsBackPoint()
    {
        LoadGameScene();
        Money = 1500;
        Buy(0, 1, 2, 3);
        var portal = GameObject.Find("Portal_RescueNPC1Daily").transform;
        var grandma = GameObject.Find("Portal_GrandmaDaily").transform;
        var unbought = portal.parent.Find("Portal_RescueNPC2Daily").gameObject;
        EngineLoop.Run(2);
        Assert.True(portal.Find("Active").gameObject.activeSelf);
        // The player steps into the portal.
        Player.CurrentObjectPlayerControl.position = portal.position;
        EngineLoop.Run(3);
        Confirm();
        WatchCutscenes();
        // While the mission runs, the HUD's daily button and the portals are gone: neither another
        // bought portal nor its own takes him in.
        Assert.False(DailyButton.activeSelf);
        foreach (var other in new[] { grandma, portal })
        {
            Player.CurrentObjectPlayerControl.position = other.position;
            EngineLoop.Run(3);
            Assert.False(StartWindowShown);
            Assert.False(GameController.Paused);
        }
        // The zombies wait for him at the policeman.
        Assert.Empty(Object.FindObjectOfType<GameScene_D_RNPC1_1_RescueNPC>().GetComponentInChildren<ZombieSpawner.ZombieMainSpawner>().GetEnemies);
        Player.CurrentObjectPlayerControl.position = new Vector3(-40f, 0f, 37f);
        EngineLoop.Run(90);
        Assert.Equal(2, KillUntilTheReward(McLife.Zombie, 130));
        Assert.InRange(Vector3.Distance(portal.Find("Back").position, Player.CurrentObjectPlayerControl.position), 0f, 0.5f);
        TakeReward();
        // At its end the button and the bought portals are back, and they take him in; the one not
        // bought stays away.
        Assert.True(DailyButton.activeInHierarchy);
        Assert.False(unbought.activeInHierarchy);
        Player.CurrentObjectPlayerControl.position = grandma.position;
        EngineLoop.Run(3);
        Assert.True(StartWindowShown);
    }

    [Fact]
    public void RescueNpc2FailsWhenThePolicemanDiesWithNoRewardNorCooldown()
    {
        LoadGameScene();
        Money = 1500;
        Buy(0, 1, 2, 3, 4);
        int paid = Money;
        string failed = null;
        DailyMissionController.I.OnFail += (name, index) => failed = name;
        StartFromList(4);
        WatchCutscenes();
        // The HUD's daily button is gone while it runs, and back once it has failed (OpenList).
        Assert.False(DailyButton.activeSelf);
        var zombies = Object.FindObjectOfType<GameScene_D_RNPC2_1_RescueNPC>().GetComponentInChildren<ZombieSpawner.ZombieMainSpawner>();
        Assert.Empty(zombies.GetEnemies);
        Player.CurrentObjectPlayerControl.position = new Vector3(-40f, 0f, 47f);
        EngineLoop.Run(30);
        Assert.NotEmpty(zombies.GetEnemies);
        // The zombies get the policeman.
        Object.FindObjectOfType<GameScene_D_RNPC2_1_RescueNPC>().GetComponentInChildren<ImprovedAICharacterControl>().GetComponent<LifeControl>().Kill(null, true);
        EngineLoop.Run(10);
        Assert.Equal("RescueNPC2Daily", failed);
        Assert.Null(Object.FindObjectOfType<PrilaVan.WholeMissionControllerSpawner>());
        Assert.False(RewardShown);
        Assert.Equal(paid, Money);
        OpenList();
        Assert.Equal(SelectableMissionCell.Opened, Cell(4).State);
        CloseList();
    }

    [Fact]
    public void SmashZombiesIsDrivenUntilEnoughZombiesAreRunDownAndTheGoldBonusBringsAGoldOne()
    {
        LoadGameScene();
        Money = 500;
        Buy(0, 1);
        int paid = Money;
        // He takes the gold bonus the start window offers, watching its ad to the end.
        OpenList();
        Tap(Field<UIPointerDownUpElements>(Cell(1), "m_Buttons"), 0);
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        Tap(Field<UIPointerDownUpElements>(Field<UIStartMissionWindow>(ControllerStartMission.I, "m_UI"), "m_Buttons"), 0);
        Confirm(1);
        WatchCutscenes();
        var car = Object.FindObjectOfType<GameScene_D_SZ_1_DriveAHellCar>().transform.parent.Find("CarSpawner").GetChild(0);
        Assert.Same(car.GetComponent<VehicleInfo>(), PlayerController.I.VehicleControl.GetVehicle());
        var gold = PrilaVan.GoldMonstersController.I.GetColors(McLife.Zombie).AddColor;
        int golden = 0;
        UnitStaticEvents.Death += (sender, args) =>
            golden += ((Component)sender).GetComponent<PrilaVan.RenderersContainer>()?.Renderers[0].material.GetColor("_AddColor") == gold ? 1 : 0;
        // Every 13th zombie the city spawner sends is a gold one; the mission ends at 50 deaths. He
        // drives to and fro in the west, leaving the bodies behind for the spawner to clear.
        var ways = new[] { new Vector3(-120f, 0f, 100f), new Vector3(-120f, 0f, -60f) };
        int frame = 0;
        Assert.InRange(KillUntilTheReward(McLife.Zombie, 30 * 180, () => Steer(ways[frame++ / 600 % 2]) < 0f), 13, 50);
        Assert.True(golden >= 1);
        Assert.Null(Object.FindObjectOfType<PrilaVan.WholeMissionControllerSpawner>());
        // Each gold zombie paid its 50 (and the cash he drove over its own), the reward its 250.
        Assert.True(Money >= paid + 50 * golden);
        paid = Money;
        TakeReward();
        Assert.Equal(paid + 250, Money);
    }

    [Fact]
    public void EntsArePlayedThroughTheirWavesAndTheirBossToTheReward()
    {
        LoadGameScene();
        Money = 3000;
        Buy(0, 1, 2, 3, 4, 5, 6);
        int paid = Money;
        StartFromList(6);
        Assert.NotNull(Object.FindObjectOfType<EDMGameScene1>());
        Assert.Equal(3, Object.FindObjectOfType<MissionUI.UIWaveBar>().transform.Find("Layout").childCount);
        // The first wave's three Ents come a second apart from the south, none put away as the next
        // comes; they see him and come at him.
        EngineLoop.Run(30 * 4);
        Assert.Equal(3, Object.FindObjectsOfType<MonsterEntBossBrain>().Count(e => e.GetComponent<LifeControl>().Lived));
        var life = Player.Info.LifeControl;
        for (int i = 0; i < 30 * 30 && life.CurrentHealth == life.HealthPoints.Max; i++) EngineLoop.Step();
        Assert.True(life.CurrentHealth < life.HealthPoints.Max);
        // He shoots them with the shop's submachine gun at its full stock, circling them out of
        // their clods' line: three Ents, then four, then the boss with the two that keep coming till
        // he falls. Pushed by the shots, none leaves the arena.
        var weapons = PlayerController.I.ControlWeapon;
        weapons.AddWeaponAmmo(WeaponsKinds.Stack_1798, 300, true);
        weapons.SetCurrentWeapon(WeaponsKinds.Stack_1798);
        var at = Object.FindObjectOfType<EDMGameScene1>().transform.Find("PlayerPos").position;
        Assert.Equal(7, ShootEnts(30 * 300, () => Object.FindObjectOfType<EDMGameScene2>() != null));
        Assert.All(Object.FindObjectsOfType<MonsterEntBossBrain>(), e => Assert.InRange(Vector3.Distance(e.transform.position, at), 0f, 30f));
        Assert.InRange(ShootEnts(30 * 300, () => RewardShown || !life.Lived), 3, 10);
        TakeReward();
        Assert.Equal(paid + 750, Money);
    }

    [Fact]
    public void EntsFailAfter10SOutOfTheArenaWhenHeWalksOutOrDiesInTheWaves()
    {
        LoadGameScene();
        Money = 3000;
        Buy(0, 1, 2, 3, 4, 5, 6);
        string failed = null;
        DailyMissionController.I.OnFail += (name, index) => failed = name;
        StartFromList(6);
        var ui = Object.FindObjectOfType<MissionUI.EntsDailyUI>();
        var warning = Field<UnityEngine.UI.Text>(Field<MissionUI.UIUniversalTextBox>(ui, "m_AttentionText"), "m_Text");
        // He walks north out of the arena by the stick, away from the Ents coming from the south,
        // and then along it, out of their clods' line: the warning shows and the red screen rises
        // for 10 s, then the daily fails; its music stops.
        var at = Object.FindObjectOfType<EDMGameScene1>().transform.Find("PlayerPos").position;
        WalkTo(at + new Vector3(0f, 0f, 45f));
        Assert.Equal("RETURN IN AREA!", warning.text);
        Assert.True(warning.color.a > 0.5f);
        WalkTo(at + new Vector3(20f, 0f, 45f));
        Assert.Null(failed);
        Assert.InRange(ui.RedScreenColor.a, 0.3f, 0.45f);
        EngineLoop.Run(30 * 2);
        Assert.Equal("EntsDaily", failed);
        EngineLoop.Run(30 * 2);
        Assert.False(MusicController.IsPlaying());
        // Started again from the list (its HUD button is back), he dies in the waves: the Restart
        // puts him at the respawn place, out of the arena, and 10 s after he is back on his feet
        // the daily fails.
        failed = null;
        StartFromList(6);
        Assert.NotNull(Object.FindObjectOfType<EDMGameScene1>());
        EngineLoop.Run(30 * 4);
        Player.Info.LifeControl.Kill(null, true);
        RestartFromTheDeathDialog();
        EngineLoop.Run(30 * 9);
        Assert.Null(failed);
        EngineLoop.Run(30 * 3);
        Assert.Equal("EntsDaily", failed);
        Assert.Null(Object.FindObjectOfType<PrilaVan.WholeMissionControllerSpawner>());
    }

    [Fact]
    public void GrandmaIsDrivenToTheTrashDefendedAndDrivenHomeToTheRewardTwiceInARow()
    {
        LoadGameScene();
        Money = 200;
        Buy(0);
        var carPoints = new System.Collections.Generic.List<Vector3>();
        for (int play = 0; play < 2; play++)
        {
            int paid = Money;
            StartFromList(0);
            WatchCutscenes();
            var car = PlayerController.I.VehicleControl.GetVehicle().transform;
            // The car stands till he presses a button.
            var from = car.position;
            EngineLoop.Run(30);
            Assert.InRange(Vector3.Distance(from, car.position), 0f, 0.01f);
            // He drives her by the car buttons to the trash, to the point the mission marks a drive
            // away, brakes there with the back button till the car stands, and gets out.
            carPoints.Add(Field<Transform>(Object.FindObjectOfType<SubMission1_GoToTrash_Mission>(), "m_CarTask").position);
            Assert.True(Vector3.Distance(car.position, carPoints[play]) > 10f);
            DriveTo(carPoints[play]);
            CarButton(4, 1, true);
            for (int frame = 0; frame < 90 && car.GetComponent<GroundVehicle>().linkToController.GetOutput().speed > 1f; frame++)
                EngineLoop.Step();
            CarButton(4, 1, false);
            EngineLoop.Run(40);
            Assert.NotNull(Object.FindObjectOfType<SubMission2_Defend_Mission>());
            var carButton = Object.FindObjectOfType<UIGamePanel>().ButtonCar;
            Tap(carButton, 0);
            EngineLoop.Run(5);
            Assert.Null(PlayerController.I.VehicleControl.GetVehicle());
            // She walks to the trash and searches it while he kills the zombies, then walks back.
            KillUntilTheReward(McLife.Zombie, 400);
            Assert.NotNull(Object.FindObjectOfType<SubMission3_GoToHome_Mission>());
            // He walks up to the car's door and gets in with the HUD's car button.
            WalkTo(car.position + car.right * 2.5f);
            EngineLoop.Run(5);
            Tap(carButton, 0);
            EngineLoop.Run(60);
            Assert.Same(car.GetComponent<VehicleInfo>(), PlayerController.I.VehicleControl.GetVehicle());
            // He drives her home and, near it, holds the back button too, as her cutscene hides the
            // buttons: his fingers' lifts go to nothing.
            for (int frame = 0; frame < 600 && UIGamePanel.I.ButtonsCarControl.isActiveAndEnabled; frame++, EngineLoop.Step())
                CarButton(4, 1, Steer(new Vector3(-35f, 0f, 0f)) < 8f);
            CarButton(1, 0, false);
            CarButton(4, 1, false);
            WatchCutscenes();
            // (the zombies' drops he drove over are his too)
            paid = Money;
            TakeReward();
            Assert.Equal(paid + 150, Money);
            // He plays it again once its cooldown has passed, the game still running: she is at her
            // next place, and the new car goes by the buttons he holds.
            if (play == 0)
            {
                var pair = ((System.Array)Field<object>(DailyMissionController.I, "sortedMissionAndTriggerPairs")).GetValue(0);
                pair.GetType().GetProperty("TimeToUnlock").SetValue(pair, System.DateTime.UtcNow);
                EngineLoop.Run(2);
            }
        }
        Assert.NotEqual(carPoints[0], carPoints[1]);
    }

    [Fact]
    public void CreeperIsPlayedThroughItsThreeWavesToItsReward()
    {
        LoadGameScene();
        Money = 3000;
        Buy(0, 1, 2, 3, 4, 5);
        int paid = Money;
        var start = Player.CurrentObjectPlayerControl.position;
        StartFromList(5);
        // The cutscene: a creeper walks up and blows up, throwing the player down.
        EngineLoop.Run(120);
        var scene = Object.FindObjectOfType<CDMPreScene1>().transform.parent;
        Assert.Null(scene.Find("Creeper"));
        Assert.True(scene.Find("CreeperJoke").gameObject.activeSelf);
        WatchCutscenes();
        Assert.True(Vector3.Distance(new Vector3(-140f, 0f, 66f), Player.CurrentObjectPlayerControl.position) < 0.5f);
        var bar = Object.FindObjectOfType<MissionUI.UIWaveBar>();
        Assert.Equal(4, bar.transform.Find("Layout").childCount);
        // He shoots the creepers as they come with the shop's pistol, aiming at the middle of the
        // nearest: each blows up where it dies, away from him.
        Take(WeaponsKinds.G_17, 170);
        Assert.True(ShootUntilTheReward(McLife.Creeper, 30 * 300) >= 25);
        // Back where he started from the list.
        Assert.InRange(Vector3.Distance(start, Player.CurrentObjectPlayerControl.position), 0f, 0.5f);
        // (the creepers' drops he picked up are his too)
        paid = Money;
        TakeReward();
        Assert.Equal(paid + 650, Money);
    }

    [Fact]
    public void ThePlayerOnOrJustShortOfASpawnPointHoldsItAndGoesOn()
    {
        LoadGameScene();
        Money = 3000;
        Buy(0, 1, 2, 3, 4, 5);
        StartFromList(5);
        WatchCutscenes();
        // With a gun in hand, he stands on one of the creepers' spawn points, then 1.2 m short of it
        // facing it (his fists held out into its box), as eight creepers come each time, each killed
        // as it comes (the first, come before him, too): none comes there, and no part of him is put
        // away as a body lying there.
        var point = Field<Vector3[]>(Object.FindObjectOfType<CDMMission1>(), "m_SpawnPoints")[0];
        var parts = Player.Info.TF.GetComponentsInChildren<Collider>(true);
        Take(WeaponsKinds.Stack_1798, 300);
        foreach (var creeper in LivingCreepers()) creeper.GetComponent<LifeControl>().Kill(null, true);
        foreach (float shortOf in new[] { 0f, 1.2f })
        {
            int spawned = 0;
            for (int i = 0; i < 30 * 60 && spawned < 8; i++)
            {
                Player.CurrentObjectPlayerControl.position = point + new Vector3(0f, 0f, -shortOf);
                Player.CurrentObjectPlayerControl.rotation = Quaternion.identity;
                EngineLoop.Step();
                foreach (var creeper in LivingCreepers())
                {
                    Assert.True(Vector3.Distance(creeper.transform.position, point) > 1f);
                    creeper.GetComponent<LifeControl>().Kill(null, true);
                    spawned++;
                }
            }
            Assert.Equal(8, spawned);
            Assert.All(parts, part => Assert.True(part.gameObject.activeInHierarchy));
        }
        // He still shoots: the next creeper is hit. Then he walks on by the stick.
        LifeControl next = null;
        for (int i = 0; i < 30 * 60 && next == null; i++)
        {
            EngineLoop.Step();
            next = LivingCreepers().FirstOrDefault()?.GetComponent<LifeControl>();
        }
        var aim = new Aim();
        for (int i = 0; i < 30 * 10 && next.CurrentHealth == next.HealthPoints.Max; i++)
        {
            aim.Step(next.transform.Find("Hips/Spine/Chest"));
            EngineLoop.Step();
        }
        aim.Stop();
        Assert.True(next.CurrentHealth < next.HealthPoints.Max);
        WalkTo(point + new Vector3(0f, 0f, -5f));
        Assert.True(Vector3.Distance(point + new Vector3(0f, 0f, -5f), Player.CurrentObjectPlayerControl.position) < 0.5f);
    }

    private static System.Collections.Generic.IEnumerable<McLifeInfo> LivingCreepers() =>
        Object.FindObjectsOfType<McLifeInfo>().Where(m => m.lifeform == McLife.Creeper && m.GetComponent<LifeControl>().Lived);

    // ---- the user's part ----

    private static UIDailyMissions List => Field<UIDailyMissions>(DailyMissionController.I, "missionListUI");

    private static T Field<T>(object owner, string name) => SerializedFields.Get<T>(owner, name);

    // The HUD's daily missions button.
    private static GameObject DailyButton => Field<UIDailyMissionButtonPanel>(DailyMissionController.I, "m_ButtonPanel").gameObject;

    // Opens the list from the HUD's daily missions button, there to be pressed.
    private static void OpenList()
    {
        Assert.True(DailyButton.activeInHierarchy);
        Press(DailyButton.transform.Find("m_btn").gameObject);
        EngineLoop.Step();
        Assert.True(List.gameObject.activeSelf);
    }

    // The user watches the cutscenes that play, one after another, to their end.
    private static void WatchCutscenes()
    {
        Assert.NotNull(Object.FindObjectOfType<CutscenePlayer>());
        for (int i = 0; i < 300 && Object.FindObjectOfType<CutscenePlayer>(); i++)
            EngineLoop.Step();
        EngineLoop.Run(2);
    }

    // The player kills the monsters as they come (the city's too), a frame after he sees them
    // (standing in for his shots), until the reward window shows (or until another end); returns
    // how many of the kind he killed.
    private static int KillUntilTheReward(McLife kind, int frames, System.Func<bool> until = null)
    {
        int kills = 0;
        var seen = new System.Collections.Generic.HashSet<LifeControl>();
        for (int i = 0; i < frames && !RewardShown && (until == null || !until()); i++)
        {
            foreach (var monster in Object.FindObjectsOfType<McLifeInfo>())
            {
                var life = monster.GetComponent<LifeControl>();
                if (!life.Lived || seen.Add(life)) continue;
                life.Kill(null, true);
                if (monster.lifeform == kind) kills++;
            }
            EngineLoop.Step();
        }
        return kills;
    }

    // The user shoots the monsters about him, the city's too, each time the nearest living one
    // (GameTest.Aim at its middle), until the reward window shows; returns how many of the kind died.
    private static int ShootUntilTheReward(McLife kind, int frames)
    {
        var alive = new System.Collections.Generic.HashSet<LifeControl>();
        int kills = 0;
        var aim = new Aim();
        var player = Player.Info.TF;
        for (int frame = 0; frame < frames && !RewardShown; frame++)
        {
            kills += alive.RemoveWhere(life => life == null || !life.Lived);
            var living = Object.FindObjectsOfType<McLifeInfo>().Where(m => m.GetComponent<LifeControl>().Lived).ToArray();
            foreach (var m in living.Where(m => m.lifeform == kind)) alive.Add(m.GetComponent<LifeControl>());
            var monster = living.OrderBy(m => Vector3.Distance(m.transform.position, player.position)).FirstOrDefault();
            if (monster != null) aim.Step(monster.transform.Find("Hips/Spine"));
            else aim.Stop();
            EngineLoop.Step();
        }
        aim.Stop();
        return kills + alive.RemoveWhere(life => life == null || !life.Lived);
    }

    private static RewardWindowUI RewardUi => Field<RewardWindowUI>(RewardWindowController.I, "m_UI");

    private static bool StartWindowShown => Field<GameObject>(Field<UIStartMissionWindow>(ControllerStartMission.I, "m_UI"), "m_StartWindow").activeInHierarchy;

    private static bool RewardShown => Field<GameObject>(RewardUi, "m_RewardWindow").activeInHierarchy;

    private static void TakeReward()
    {
        Assert.True(RewardShown);
        TakeTheReward();
        EngineLoop.Step();
        Assert.False(GameController.Paused);
    }

    private static void CloseList()
    {
        Tap(Field<PauseTopPanelSettings>(List, "m_PauseTopPanel").m_ExitButton, 0);
        EngineLoop.Step();
        Assert.False(GameController.Paused);
    }

    // The user leaves the game and comes back when the mission's cooldown has passed (its saved
    // unlock time moved back by half an hour).
    private static void ComeBackAfterTheCooldown(string mission)
    {
        EngineLoop.Quit();
        string key = mission + "_LastCompletion";
        var unlock = System.DateTime.Parse(PlayerPrefs.GetString(key), null, System.Globalization.DateTimeStyles.RoundtripKind);
        PlayerPrefs.SetString(key, unlock.AddMinutes(-30).ToString("o"));
        EngineLoop.Reset();
        StaticData.LoadPlayerData();
        LoadGameScene();
        EngineLoop.Run(2);
    }

    private static SelectableMissionCell Cell(int index) =>
        Object.FindObjectsOfType<SelectableMissionCell>().Single(c => c.MissionID == index);

    // Buys the missions of these places in the list, each from its cell's more-info window.
    private static void Buy(params int[] places)
    {
        OpenList();
        foreach (int i in places)
        {
            Tap(Field<UIPointerDownUpElements>(Cell(i), "m_Buttons"), 0);
            Tap(Field<UIPointerDownUpElements>(List, "m_BuyButton"), 0);
        }
        CloseList();
    }

    private static void StartFromList(int place)
    {
        OpenList();
        Tap(Field<UIPointerDownUpElements>(Cell(place), "m_Buttons"), 0);
        Confirm();
    }

    // The start window's confirm button (or another of its buttons).
    private static void Confirm(int button = 0)
    {
        Tap(Field<UIPointerDownUpElements>(Field<UIStartMissionWindow>(ControllerStartMission.I, "m_UI"), "m_Buttons"), button);
        EngineLoop.Run(3);
    }

    // A finger on one press area of a button group: down and up at its centre.
    private static void Tap(UIPointerDownUpElements buttons, int element)
    {
        var trigger = Field<UIPointerDownUpElements.Element[]>(buttons, "m_Elements")[element].Trigger;
        var data = new PointerEventData(EventSystem.current) { position = trigger.transform.position };
        ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerUpHandler);
    }
}
