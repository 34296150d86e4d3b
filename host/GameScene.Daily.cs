// The start: the daily missions: the list's data (one pair and one start entry per mission), the
// portals that start them in the city with their countdown texts (UIPoolWrapper entry 1), the
// places the missions' HUD goes (ImageViewer), the positions packets, and the mission prefabs
// registered under their Resources paths.
using System.Collections.Generic;
using DailyMission;
using MissionUI;
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;
using Start = ControllerStartMission.StartMissionParameters;

public static partial class GameScene
{
    // Each daily mission in list order: its name (as the code calls it), the Resources path of its
    // prefab, its cost and money reward, the monsters its gold bonus shows, and where its portal stands.
    private static readonly (string Name, string Path, int Cost, int Reward, Start.MonstersType Monsters, Vector3 Portal)[] Dailies =
    {
        ("GrandmaDaily", "GrandmaDailyMission", 100, 150, Start.MonstersType.Zombie, new Vector3(-30f, 0f, 10f)),
        ("SmashZombiesDaily", "SmashZombiesDailyMission", 200, 250, Start.MonstersType.Zombie, new Vector3(-30f, 0f, 20f)),
        ("RescueNPC0Daily", "RescueNPC0DailyMission", 300, 350, Start.MonstersType.Zombie, new Vector3(-30f, 0f, 30f)),
        ("RescueNPC1Daily", "RescueNPC1DailyMission", 400, 450, Start.MonstersType.Zombie, new Vector3(-30f, 0f, 40f)),
        ("RescueNPC2Daily", "RescueNPC2DailyMission", 500, 550, Start.MonstersType.Zombie, new Vector3(-30f, 0f, 50f)),
        ("CreeperDaily", "CreeperDailyMission", 600, 650, Start.MonstersType.Bomber, new Vector3(-30f, 0f, 60f)),
        ("EntsDaily", "EntsDailyMission", 700, 750, Start.MonstersType.Ent, new Vector3(-30f, 0f, 70f)),
    };

    // A mission unlocks again this many seconds (times the missions bought) after its end.
    private const float DailyCooldownSeconds = 600f;

    private static void BuildDaily(GameObject ui)
    {
        var missions = GameObject.Find("Missions");
        var daily = missions.GetComponentInChildren<DailyMissionController>();
        // The pool's entry 1: the countdown text over a portal while its mission cools down.
        var timer = Prefab("PortalTimer", typeof(RectTransform), typeof(Text));
        Set(Child(ui, "DailyUIPool").AddComponent<UIPoolWrapper>(), "m_PrefabsInfo", new[] { Nested(typeof(UIPoolWrapper), "Node", "ID", 1, "Prefab", timer, "Parent", ui.transform) });

        var viewer = UiChild<ImageViewer>(ui, "ImageViewer");
        var places = new List<object>();
        foreach (ImageViewer.TypePlace type in System.Enum.GetValues(typeof(ImageViewer.TypePlace)))
            places.Add(Nested(typeof(ImageViewer), "Node", "Type", type, "Place", UiChild(viewer.gameObject, type.ToString()).transform));
        Set(viewer, "m_Places", places);

        var start = missions.GetComponentInChildren<ControllerStartMission>();
        var triggers = missions.transform.Find("DailyMissionTriggers").gameObject;
        var pairs = new List<object>();
        var parameters = new List<Start>(SerializedFields.Get<Start[]>(start, "m_StartMissionParameters") ?? new Start[0]);
        for (int i = 0; i < Dailies.Length; i++)
        {
            var d = Dailies[i];
            var portal = Child(triggers, "Portal_" + d.Name);
            portal.transform.position = d.Portal;
            var info = portal.AddComponent<DailyMissionPortalInfo>();
            var active = Child(portal, "Active");
            Set(info, "m_ActivePortal", active);
            Set(info, "m_InactivePortal", Child(portal, "Inactive"));
            // The zone that takes the player in is the open portal's: a closed one takes no one.
            var zone = Child(active, "Trigger");
            zone.AddComponent<BoxCollider>().isTrigger = true;
            Set(info, "m_Trigger", zone.AddComponent<TriggerZoneWithId>());
            var back = Child(portal, "Back");
            back.transform.localPosition = new Vector3(-3f, 0f, 0f);
            pairs.Add(Nested(typeof(DailyMissionController), "MissionAndTriggerPair", "missionName", d.Name, "missionPaths", new[] { d.Path },
                "missionPortals", new[] { info }, "backTeleportPoint", back.transform, "timeWallSeconds", DailyCooldownSeconds,
                "sortNumber", i, "MainLoopIDOnBuy", string.Empty));

            var texts = new TempLocalization();
            Set(texts, "m_Texts", new List<TempLocalization.Node>());
            texts.Add("Name", SystemLanguage.English, d.Name);
            texts.Add("Description", SystemLanguage.English, d.Name);
            texts.Add("FullDescription", SystemLanguage.English, d.Name);
            texts.Add("Bonus", SystemLanguage.English, d.Name);
            parameters.Add(new Start
            {
                MissionName = d.Name, Cost = d.Cost, IconSprite = new Sprite(), IconUnactive = new Sprite(), ScreenshotSprite = new Sprite(),
                NewReward = Reward(d.Reward), m_LocalizationTexts = texts, MonsterType = d.Monsters,
            });
        }
        Set(daily, "missionAndTriggerPairs", pairs);
        Set(start, "m_StartMissionParameters", parameters);

        // The buttons a user presses on the way: a list cell, buy, close, start.
        var list = SerializedFields.Get<UIDailyMissions>(daily, "missionListUI");
        Spread(SerializedFields.Get<UIPointerDownUpElements>(SerializedFields.Get<SelectableMissionCell>(list, "m_TemplateCell"), "m_Buttons"));
        Spread(SerializedFields.Get<UIPointerDownUpElements>(list, "m_BuyButton"));
        Spread(SerializedFields.Get<PauseTopPanelSettings>(list, "m_PauseTopPanel").m_ExitButton);
        Spread(SerializedFields.Get<UIPointerDownUpElements>(SerializedFields.Get<UIStartMissionWindow>(start, "m_UI"), "m_Buttons"));
        // The list tutorial's marks (over the cells, over a cell's buttons and over the buy button)
        // are hidden till a tutorial shows them; a mark over buttons holds their element 1, the
        // tutorial's own press area.
        var cell = SerializedFields.Get<SelectableMissionCell>(list, "m_TemplateCell");
        SerializedFields.Get<GameObject>(cell, "m_TutorialObject").SetActive(false);
        TutorialMark(SerializedFields.Get<UIPointerDownUpElements>(cell, "m_Buttons"), SerializedFields.Get<GameObject>(cell, "m_TutorialButtons"));
        TutorialMark(SerializedFields.Get<UIPointerDownUpElements>(list, "m_BuyButton"), SerializedFields.Get<GameObject>(list, "m_MoreInfoTutorial"));

        // The packets of points per mission type: grandma's trash, car and spawns, one packet per
        // place of hers; the creeper's car, teleport in and out, and spawns, in the west, off the
        // streets (no sidewalk or road within 100 m: by one, the police his kills called and armed
        // townsmen shot him down).
        var packets = new ArrayPackets[System.Enum.GetValues(typeof(MissionType)).Length];
        packets[(int)MissionType.Grandma] = Packets(System.Array.ConvertAll(GrandmaPlaces, p => Points(new PacketGrandma(), (p.Trash, 1), (p.Car, 2), (p.Spawn, 0))));
        packets[(int)MissionType.Mechanic] = Packets(Points(new PacketMechanic(), (new Vector3(-40f, 0f, 30f), 1), (new Vector3(-50f, 0f, 30f), 0)));
        packets[(int)MissionType.Bomber] = Packets(Points(new PacketCreeper(), (new Vector3(-140f, 0f, 60f), 1), (new Vector3(-140f, 0f, 66f), 2),
            (new Vector3(-160f, 0f, 66f), 3), (new Vector3(-170f, 0f, 62f), 0), (new Vector3(-170f, 0f, 70f), 0)));
        Set(missions.GetComponentInChildren<DailyMissionPositions>(), "m_PacketsAllTypes", packets);
        // Counts the daily missions running and tells when the last ends; it starts the count
        // again when the scene goes.
        Child(missions, "DailyMissionMessageSender").AddComponent<DailyMissionMessageSender>();
        // Clears a mission's spawn points of what lies there (bodies, props) as monsters come.
        Child(missions, "ProcessingObjectsOnMission").AddComponent<ProcessingObjectsOnMission>();
    }

    private static void TutorialMark(UIPointerDownUpElements buttons, GameObject mark)
    {
        mark.transform.SetParent(buttons.transform, false);
        SerializedFields.Get<UIPointerDownUpElements.Element[]>(buttons, "m_Elements")[1].Trigger.transform.SetParent(mark.transform, true);
        mark.SetActive(false);
    }

    // ---- the mission prefabs ----

    public static void RegisterDailyPrefabs()
    {
        Rescue<PreSceneMission_D_RNPC0_1, PostSceneMission_D_RNPC0_1, PreSceneMission_D_RNPC0_2, PostSceneMission_D_RNPC0_2>(0);
        Rescue<PreSceneMission_D_RNPC1_1, PostSceneMission_D_RNPC1_1, PreSceneMission_D_RNPC1_2, PostSceneMission_D_RNPC1_2>(1);
        Rescue<PreSceneMission_D_RNPC2_1, PostSceneMission_D_RNPC2_1, PreSceneMission_D_RNPC2_2, PostSceneMission_D_RNPC2_2>(2);
        Daily(Dailies[5], CreeperPreScene(), CreeperStep());
        Ents();
        Grandma();
        var smash = new GameObject(Dailies[1].Path);
        Daily(Dailies[1], Cutscene<PreSceneMission_D_SZ_1>(smash), SmashStep(smash), Cutscene<PostSceneMission_D_SZ_1>(smash),
            Cutscene<PreSceneMission_D_SZ_2>(smash), TakeRewardStep("GameScene_D_SZ_2", typeof(GameScene_D_SZ_2_TakeReward), smash), Cutscene<PostSceneMission_D_SZ_2>(smash));
    }

    // Rescue NPC i: each of its steps between the cutscenes before and after it.
    private static void Rescue<TPre1, TPost1, TPre2, TPost2>(int i)
        where TPre1 : AbstractCutscene where TPost1 : AbstractCutscene where TPre2 : AbstractCutscene where TPost2 : AbstractCutscene
    {
        Daily(Dailies[2 + i], Cutscene<TPre1>(), RescueStep(i), Cutscene<TPost1>(),
            Cutscene<TPre2>(), TakeRewardStep("GameScene_D_RNPC" + i + "_2", RescueTakeReward[i]), Cutscene<TPost2>());
    }

    // A cutscene step (its own prefab, else a child of the mission's root) that its player plays
    // for its duration, making the calls on the way; by default a second to its EndCutScene.
    private static SubMission Cutscene<T>(GameObject whole = null) where T : AbstractCutscene
    {
        CutsceneStep<T>(out var step, whole, 1f, Call(1f, "EndCutScene"));
        return step;
    }

    private static T CutsceneStep<T>(out SubMission step, GameObject whole, float duration, params CutscenePlayer.TimedCall[] calls) where T : AbstractCutscene
    {
        var scene = Cutscene<T>(typeof(T).Name, duration, out var go, calls);
        if (whole)
        {
            go.transform.SetParent(whole.transform, false);
            go.SetActive(false);
        }
        else
            Resources.AsPrefab(go);
        step = go.AddComponent<SubMission>();
        return scene;
    }

    private static readonly System.Type[] RescueMissions =
        { typeof(GameScene_D_RNPC0_1_RescueNPC), typeof(GameScene_D_RNPC1_1_RescueNPC), typeof(GameScene_D_RNPC2_1_RescueNPC) };
    private static readonly System.Type[] RescueTakeReward =
        { typeof(GameScene_D_RNPC0_2_TakeReward), typeof(GameScene_D_RNPC1_2_TakeReward), typeof(GameScene_D_RNPC2_2_TakeReward) };

    // A daily mission's prefab (the root its steps are children of, else a new one): its steps in
    // order; a failure ends it (no restart).
    private static WholeMissionControllerSpawner Daily((string Name, string Path, int Cost, int Reward, Start.MonstersType Monsters, Vector3 Portal) d, params SubMission[] steps)
    {
        var whole = (steps.Length > 0 && steps[0].transform.parent ? steps[0].transform.parent.gameObject : new GameObject(d.Path)).AddComponent<WholeMissionControllerSpawner>();
        Set(whole, "m_SubMissions", new List<SubMission>(steps));
        Set(whole, "m_IsRestarting", false);
        foreach (var step in steps) Music(step);
        Resources.Register(d.Path, whole.gameObject);
        return whole;
    }

    // A step: the SubMission and its mission (of type, else T); its own prefab, or an inactive
    // child of the mission's root (whole) when it uses what the root holds for all its steps.
    private static T Step<T>(string name, out SubMission step, System.Type type = null, GameObject whole = null) where T : IMission
    {
        var go = whole ? Child(whole, name) : Resources.AsPrefab(new GameObject(name));
        go.SetActive(!whole);
        step = go.AddComponent<SubMission>();
        return (T)step.gameObject.AddComponent(type ?? typeof(T));
    }

    // A task: a place the player must reach (a Trigger when at is null), when the mission's
    // condition of that name holds (at once without one).
    private static SimpleWaypoint Task(IMission mission, Vector3? at, float radius = 5f, string condition = null)
    {
        var go = Child(mission.gameObject, "Task" + mission.transform.childCount);
        SimpleWaypoint task = at.HasValue ? go.AddComponent<Destination>() : go.AddComponent<PrilaVan.Trigger>();
        go.transform.position = at ?? Vector3.zero;
        if (at.HasValue) Set(task, "m_Radius", radius);
        Set(task, "m_Timer", 0.2f);
        if (condition == null) return task;
        Set(task.m_Condition, "Target", mission.gameObject);
        Set(task.m_Condition, "Script", mission.GetType().FullName);
        Set(task.m_Condition, "Event", condition);
        return task;
    }

    // Rescue NPC: the policeman waits at his point while zombies come at him; the player comes,
    // kills them all, and the policeman must live.
    private static readonly Vector3[] RescuePoints = { new Vector3(-40f, 0f, 30f), new Vector3(-40f, 0f, 40f), new Vector3(-40f, 0f, 50f) };

    private static SubMission RescueStep(int i)
    {
        var mission = Step<IMission>("GameScene_D_RNPC" + i + "_1", out var step, RescueMissions[i]);
        var go = mission.gameObject;
        Set(mission, "m_UIPrefab", RescueUi());
        var npcPoint = Child(go, "NpcPoint").transform;
        npcPoint.position = RescuePoints[i];
        Set(mission, "npcPoint", npcPoint);
        Set(mission, "bunkerPoint", Child(go, "BunkerPoint").transform);
        var npc = Child(npcPoint.gameObject, "Policeman").AddComponent<SpawnerForWaypoint>();
        Set(npc, "m_Prefab", Rescuee("Policeman"));
        Set(mission, "npcSpawner", npc);
        var zombies = DailyZombies(go, RescuePoints[i] + new Vector3(-12f, 0f, 0f), 2);
        Set(mission, "zombieMainSpawnersForNpcChck", new[] { zombies });
        Set(mission, "SpawnersForRedirect", new[] { zombies });
        // The zombies are held until the player comes to the policeman, whose point starts their wave (0).
        Set(mission, "zombieMainSpawnersForChckPntTriggers", new[] { zombies.gameObject.AddComponent<ZombieSpawner.ZombieBoxSpawnerTrigger>() });
        // The player comes to the policeman, then both stay until the zombies are gone.
        var come = Task(mission, RescuePoints[i]);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(come.m_OnActivation,
            (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), mission, "PstPlayerIsHere"));
        UnityEditor.Events.UnityEventTools.AddIntPersistentListener(come.m_OnActivation,
            (UnityEngine.Events.UnityAction<int>)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction<int>), mission, "ActiveZombieWave"), 0);
        Tasks(mission, come, Task(mission, RescuePoints[i], 15f, "PlayerIsHereAndZombiesIsGone"));
        return step;
    }

    // Grandma: the player drives grandma's car to the trash; she walks to it and searches it while
    // he holds off the zombies, walks back, and he drives her home. The root holds her positions
    // (from a packet) and the car all the steps use.
    private static readonly Vector3 GrandmaHome = new Vector3(-35f, 0f, 0f);

    // Her places, each a packet of points and a defence preset: the trash, the car's stop by it
    // and where the zombies come from. The plays take them in turn, then at random.
    private static readonly (Vector3 Trash, Vector3 Car, Vector3 Spawn)[] GrandmaPlaces =
    {
        (new Vector3(-40f, 0f, 10f), new Vector3(-40f, 0f, 16f), new Vector3(-50f, 0f, 10f)),
        (new Vector3(-40f, 0f, -10f), new Vector3(-40f, 0f, -16f), new Vector3(-50f, 0f, -10f)),
    };

    private static void Grandma()
    {
        var whole = new GameObject(Dailies[0].Path);
        whole.AddComponent<GrandmaDailyMissionPositions>();
        var car = Child(whole, "CarSpawner").AddComponent<SpawnerForWaypoint>();
        Set(car, "m_Prefab", Resources.AsPrefab(Car(CarsKinds.FamilyPart)));

        // She asks to be driven for bread; at the end she thanks him.
        var ask = CutsceneStep<PreScene1_GoToTrash>(out var opening, whole, 6.5f, Call(0.5f, "Wait_OnEnd"), Call(3.5f, "Dialog1_OnEnd"), Call(6.5f, "EndCutScene_OnEnd"));
        Set(ask, "m_PlayerPos", Point(opening.gameObject, "PlayerPos", new Vector3(-43f, 0f, 10f)));
        var thanks = CutsceneStep<AfterScene3_GoToHome>(out var ending, whole, 6.5f, Call(0.5f, "Wait_OnEnd"), Call(3.5f, "Dialog1_OnEnd"), Call(6.5f, "EndCutScene_OnEnd"));
        Set(thanks, "m_PlayerPos", Point(ending.gameObject, "PlayerPos", GrandmaHome + new Vector3(3f, 0f, 0f)));

        var drive = Step<SubMission1_GoToTrash_Mission>("SubMission1_GoToTrash", out var first, null, whole);
        Set(drive, "m_SpawnerCar", car);
        var inCar = InCarTask(drive, "m_InCarTask", "PlayerInCar_Condition");
        var toTrash = Task(drive, Vector3.zero, 5f, "PlayerInCar_Condition");
        Set(drive, "m_CarTask", toTrash.transform);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(toTrash.m_OnActivation, drive.CarDestination_OnActivation);
        Tasks(drive, inCar, toTrash);

        var defend = Step<SubMission2_Defend_Mission>("SubMission2_Defend", out var second, null, whole);
        var go = defend.gameObject;
        Set(defend, "m_SpawnController", DailySpawns(go, ("Zombie", Monster("Zombie", McLife.Zombie)),
            ("BigZombie", Monster("BigZombie", McLife.Zombie)), ("BarrelZombie", Monster("BarrelZombie", McLife.Zombie))));
        Set(defend, "m_BoxSpawnSize", new Vector2(4f, 4f));
        var grandma = Child(go, "GrandmaSpawner");
        grandma.SetActive(false);
        var spawner = grandma.AddComponent<SpawnerForWaypoint>();
        Set(spawner, "m_Prefab", Rescuee("Grandma"));
        Set(defend, "m_GrandmaSpawner", spawner);
        var botGo = Child(go, "GrandmaBot");
        botGo.SetActive(false);
        var bot = botGo.AddComponent<IBotMission>();
        Set(bot, "m_PrefabCharacter", spawner);
        var toTrashOnFoot = Task(bot, Vector3.zero, 1.5f);
        var toCarOnFoot = Task(bot, Vector3.zero, 2.5f);
        Tasks(bot, toTrashOnFoot, toCarOnFoot);
        Set(defend, "m_GrandmaBot", bot);
        Set(defend, "m_GrandmaTarget1", toTrashOnFoot.transform);
        Set(defend, "m_GrandmaTarget2", toCarOnFoot.transform);
        var targets = Child(go, "TargetManager");
        targets.SetActive(false);
        Set(defend, "m_TargetManager", targets.AddComponent<DynamicTargetManager_OnlyForMcLife>());
        Set(defend, "m_MissionPresets", Items(System.Array.ConvertAll(GrandmaPlaces, p => Nested(typeof(SubMission2_Defend_Mission), "MissionPresets",
            "DefendTime", 2f, "SmallZombieCount", 2, "BigZombieCount", 0, "BarrelZombieCount", 0))));
        var ui = Prefab("GrandmaDailyUI", typeof(RectTransform));
        var view = ui.AddComponent<GrandmaDailyUI>();
        Set(view, "m_HPSpawner", Bar<UIUniversalSliderBar>(ui, "HP"));
        Set(view, "m_TimerSpawner", Bar<UIUniversalTextBar>(ui, "Timer"));
        Set(defend, "m_UIPrefab", ui);
        var atTrash = Task(defend, null, 0f, "GrandmaGoToTrash_Condition");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(atTrash.m_OnActivation, defend.TriggerGrandmaGoToTrash_OnEnd);
        var timeOut = Task(defend, null, 0f, "Timer_Condition");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(timeOut.m_OnActivation, defend.TriggerTimerEnd_OnEnd);
        var atCar = Task(defend, null, 0f, "GrandmaGoToCar_Condition");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(atCar.m_OnActivation, defend.TriggerGrandmaGoToCar_OnEnd);
        Tasks(defend, atTrash, timeOut, atCar);

        var home = Step<SubMission3_GoToHome_Mission>("SubMission3_GoToHome", out var third, null, whole);
        var inCarHome = InCarTask(home, "m_InCarTask", "InCar_Condition");
        var atHome = Task(home, GrandmaHome, 5f, "InCar_Condition");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(atHome.m_OnActivation, home.GrandmaHome_OnActivation);
        Tasks(home, inCarHome, atHome);
        Daily(Dailies[0], opening, first, second, third, ending);
    }

    // The task of being in the car (it goes with the car); the one the mission returns to when the
    // player gets out.
    private static SimpleWaypoint InCarTask(IMission mission, string field, string condition)
    {
        var task = Task(mission, Vector3.zero, 3f, condition);
        Set(task, "m_ImportantTask", true);
        Set(mission, field, task.transform);
        return task;
    }

    // Smash zombies: the player drives the mission's car through the zombies the city spawner
    // sends until he has run down enough of them; the car stays the root's for the steps after.
    private static SubMission SmashStep(GameObject whole)
    {
        var mission = Step<GameScene_D_SZ_1_DriveAHellCar>("GameScene_D_SZ_1", out var step, null, whole);
        var car = Child(whole, "CarSpawner").AddComponent<SpawnerForWaypoint>();
        Set(car, "m_Prefab", Resources.AsPrefab(Car(CarsKinds.GreenSun)));
        Set(mission, "carSpawner", car);
        var points = new[] { Child(whole, "StartPoint0").transform, Child(whole, "StartPoint1").transform };
        points[0].position = new Vector3(-40f, 0f, 20f);
        points[1].position = new Vector3(-40f, 0f, -20f);
        Set(mission, "m_StartPoints", points);
        var ui = Prefab("SmashZombieUI", typeof(RectTransform));
        var view = ui.AddComponent<SmashZombieUI>();
        Set(view, "m_HPCarSpawner", Bar<UIUniversalSliderBar>(ui, "CarHP"));
        Set(view, "m_TimerSpawner", Bar<UIUniversalTextBar>(ui, "Timer"));
        Set(view, "m_MonsterCountSpawner", Bar<UIUniversalTextBar>(ui, "MonsterCount"));
        Set(mission, "m_UIPrefab", ui);
        Tasks(mission, Task(mission, null, 0f, "CheckZombieCounter"));
        return step;
    }

    // A HUD bar's spawner and the bar prefab it spawns.
    private static SpawnerForWaypoint Bar<T>(GameObject ui, string name) where T : Component
    {
        var spawner = UiChild(ui, name).AddComponent<SpawnerForWaypoint>();
        var bar = Prefab(name + "Bar", typeof(RectTransform));
        Wire(bar.AddComponent<T>());
        Set(spawner, "m_Prefab", bar);
        return spawner;
    }

    // Ents: in an arena the player holds out the waves of Ents the preset storage sets, then
    // kills their boss and those with him.
    private static WholeMissionControllerSpawner Ents()
    {
        var whole = new GameObject(Dailies[6].Path);
        var (first, second) = EntsSteps(whole, EntsArenaAt);
        return Daily(Dailies[6], first, second);
    }

    // The Ents' two steps in a chain (the daily mission's or the story's), their arena at a place.
    private static (SubMission, SubMission) EntsSteps(GameObject whole, Vector3 at)
    {
        var wave = new MonsterCountInWave[2];
        for (int i = 0; i < wave.Length; i++)
            wave[i] = new MonsterCountInWave { Wave = i + 1, Monsters = new[] { new MonsterCountAndMaxCount { MonsterType = "Ent_Usual", Count = 3 + i, MaxCount = 3 } } };
        Set(whole.AddComponent<EntDailyMissionPresetsStorage>(), "m_Presets", new[]
        {
            new EntDailyMissionPresets { Difficulty = "Normal", WaveCount = wave.Length, MonstersInWaves = wave,
                MonstersAtBoss = new[] { new MonsterCount { MonsterType = "Ent_Usual", Count = 2 } } },
        });
        var waves = Step<EDMGameScene1>("EDMGameScene1", out var first, null, whole);
        EntsArena(waves, "m_PlayerPos", at);
        // The analytics' periods (seconds) a wave's time and the first hit are told in.
        foreach (var field in new[] { "m_WaveTimeAnalytic", "m_FirstPlayerHitAnalytic" })
        {
            var periods = waves.gameObject.AddComponent<ComponentPeriods>();
            Set(periods, "m_Timers", new[] { 30f, 60f, 120f });
            Set(waves, field, periods);
        }
        var boss = Step<EDMGameScene2>("EDMGameScene2", out var second, null, whole);
        EntsArena(boss, "m_PlayerPosition", at);
        var bossSpawner = Child(boss.gameObject, "Boss").AddComponent<SpawnerForWaypoint>();
        bossSpawner.transform.position = at + new Vector3(0f, 0f, 15f);
        // He comes facing the player's place: an Ent sees only what is before it.
        bossSpawner.transform.rotation = Quaternion.LookRotation(at - bossSpawner.transform.position);
        Set(bossSpawner, "m_Prefab", EntBoss("Ent_Big"));
        Set(boss, "m_BossSpawner", bossSpawner);
        return (first, second);
    }

    // In the forest, where the story's Ents come too: off the streets, no sidewalk or road within
    // the 40 m that the police and the townsmen come from.
    private static readonly Vector3 EntsArenaAt = new Vector3(-60f, 0f, 170f);

    // The health of the Ents the waves bring and those that come with the boss (he keeps
    // LifeControl's 100): the submachine gun's 180 rounds of the gun shop's tutorial kill them and
    // the boss with rounds to spare for a user's misses.
    private const float EntHealth = 50f;

    // An Ents step's arena: where the player stands, the Ents' spawn points and spawner, the HUD,
    // and the task: hold out until the step's condition says so.
    private static void EntsArena(IMission mission, string playerField, Vector3 at)
    {
        var go = mission.gameObject;
        Set(mission, "m_UIPrefab", EntsUi());
        var player = Child(go, "PlayerPos").transform;
        player.position = at;
        // He stands facing the spawn points, whence the Ents come.
        player.rotation = Quaternion.LookRotation(Vector3.back);
        Set(mission, playerField, player);
        var points = Child(go, "SpawnPoints");
        // South of the player's place: the spawner turns an Ent to no side, so it comes facing north.
        for (int i = 0; i < 3; i++) Child(points, "Spawn" + i).transform.position = at + new Vector3(-10f + 10f * i, 0f, -12f);
        Set(mission, "m_SpawnPosParent", points.transform);
        // The arena, round his place, the spawn points and the boss's place: out of it 10 s, the
        // step fails. It holds the 30 m a user goes from his place circling the Ents as he shoots,
        // and their eyes, whose look at him would stop at its top. It is on their layer, which the
        // spawn points' clearing leaves as it is.
        var arena = Zone(go, "Arena", at, 80f * Vector3.one);
        arena.gameObject.layer = EntLayer;
        Set(mission, "m_TriggerZone", arena);
        var spawns = DailySpawns(go, ("Ent_Usual", EntBoss("Ent_Usual")));
        // Each Ent the batch spawns takes its health from the game's override command.
        var batch = spawns.GetComponentInChildren<BatchSpawnerWithPositions>(true);
        var health = new OverrideLifeControlCommand();
        Set(health, "CurrentHP", EntHealth);
        Set(health, "MaxHP", EntHealth);
        var command = batch.gameObject.AddComponent<OverrideLifeControlCommandMono>();
        Set(command, "m_Command", health);
        Set(batch, "m_Commands", new[] { SerializedFields.Get<IICommand[]>(batch, "m_Commands")[0], command });
        Set(mission, "m_SpawnController", spawns);
        Tasks(mission, Task(mission, null, 0f, "PlayerTaskAlive_Condition"));
    }

    // Creeper's cutscene: a creeper walks up to the player (about 3.3 s), flashes and explodes; the
    // player is thrown down and gets up where a dead creeper lies as a joke.
    private static SubMission CreeperPreScene()
    {
        var scene = CutsceneStep<CDMPreScene1>(out var step, null, 6f, Call(3.6f, "DELAY1_OnEnd"), Call(3.7f, "BANG1_OnEnd"),
            Call(4.5f, "MOVEUP_OnEnd"), Call(4.8f, "Dialog1_OnEnd"), Call(6f, "EndCutScene_OnEnd"));
        var go = step.gameObject;
        // Its player's bubble is named "pl".
        var bubbles = scene.GetComponent<BubbleController>();
        Set(bubbles, "m_BubblePositions", new List<BubblePos>(SerializedFields.Get<BubblePos[]>(bubbles, "m_BubblePositions"))
            { new BubblePos { Name = "pl", JSON = BubbleLayout } }.ToArray());
        Set(scene, "m_PlayerPos", Point(go, "PlayerPos", new Vector3(-44f, 0f, 66f)));
        Set(scene, "m_CreeperPos", Point(go, "CreeperPos", new Vector3(-44f, 0f, 69f)));
        Set(scene, "m_NewPlayerPos", Point(go, "NewPlayerPos", new Vector3(-44f, 0f, 62f)));
        var creeper = Child(go, "Creeper");
        creeper.transform.position = new Vector3(-44f, 0f, 80f);
        creeper.AddComponent<Animator>();
        creeper.AddComponent<McLifeInfo>().lifeform = McLife.Creeper;
        Set(scene, "m_Creeper", creeper.transform);
        var joke = Child(go, "CreeperJoke");
        joke.transform.position = new Vector3(-44f, 0f, 69f);
        joke.SetActive(false);
        Set(scene, "m_CreeperJoke", joke);
        Set(scene, "m_AudioClip", Resources.Load<AudioClip>("Music/CreeperDaily"));
        return step;
    }

    // Creeper: the player is put in an arena and holds out three waves of creepers. A creeper has
    // the street creeper's health: at the default 100 a pistol's user brought down too few before
    // they came within their blast, a second apart.
    private const float CreeperHealth = 30f;

    private static SubMission CreeperStep()
    {
        var mission = Step<CDMMission1>("CDMMission1", out var step);
        var go = mission.gameObject;
        Set(mission, "m_UIPrefab", WaveUi<CreepersDailyUI>("CreepersDailyUI"));
        Set(mission, "m_CarPositionTask", Child(go, "CarPosition").transform);
        var creeper = Monster("Creeper", McLife.Creeper);
        Set(creeper.GetComponent<LifeControl>(), "_health", new FloatValue { Max = CreeperHealth, Value = CreeperHealth });
        Set(mission, "m_SpawnController", DailySpawns(go, ("Creeper", creeper)));
        var alive = Task(mission, null, 0f, "Alive_Condition");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(alive.m_OnActivation, mission.AliveTrigger_OnEnd);
        Tasks(mission, alive);
        return step;
    }

    // A mission's spawn controller: per group, a batch spawner of its monster whose deaths it counts.
    private static DailyMissionSpawnController DailySpawns(GameObject parent, params (string Group, GameObject Monster)[] groups)
    {
        var spawns = Child(parent, "SpawnController").AddComponent<DailyMissionSpawnController>();
        var parameters = new List<DailyMissionSpawnController.SpawnControllerParametersAndSpawner>();
        foreach (var g in groups)
        {
            var batch = Child(spawns.gameObject, g.Group).AddComponent<BatchSpawnerWithPositions>();
            Set(batch, "m_Object", g.Monster);
            var command = new SubscribeAfterDeath();
            Set(command, "m_SpawnController", spawns);
            Set(command, "GroupName", g.Group);
            var subscribe = batch.gameObject.AddComponent<SubscribeAfterDeathCommandMono>();
            Set(subscribe, "m_Command", command);
            Set(batch, "m_Commands", new IICommand[] { subscribe });
            Set(batch, "m_Positions", new Transform[0]);
            // The next monster comes a second after the last, who has walked off the point by
            // then: the point's clearing puts away whatever still stands there, living or dead
            // (but an Ent, whose layer it keeps).
            parameters.Add(new DailyMissionSpawnController.SpawnControllerParametersAndSpawner { GroupName = g.Group, TimeInterval = 1f, Spawner = batch });
        }
        Set(spawns, "m_SpawnParameters", parameters);
        return spawns;
    }

    // A wave mission's HUD: the wave bar and the wave text, each spawned in its place.
    private static GameObject WaveUi<T>(string name) where T : Component
    {
        var ui = Prefab(name, typeof(RectTransform));
        var view = ui.AddComponent<T>();
        Set(view, "m_WaveBarSpawner", Spawner(ui, "WaveBar", WaveBar()));
        Set(view, "m_WaveTextSpawner", Spawner(ui, "WaveText", TextBox()));
        return ui;
    }

    // The Ents' HUD: besides the waves, the boss's health, the red screen and the warning text
    // shown out of the arena.
    private static GameObject EntsUi()
    {
        var ui = WaveUi<EntsDailyUI>("EntsDailyUI");
        var view = ui.GetComponent<EntsDailyUI>();
        var boss = Prefab("BossHP", typeof(RectTransform));
        Wire(boss.AddComponent<UIUniversalBigSliderBar>());
        Set(view, "m_BossHPSpawner", Spawner(ui, "BossHP", boss));
        var red = Prefab("RedScreen", typeof(RectTransform));
        Wire(red.AddComponent<UIUniversalImage>());
        Set(view, "m_RedScreenSpawner", Spawner(ui, "RedScreen", red));
        Set(view, "m_AttentionTextSpawner", Spawner(ui, "AttentionText", TextBox()));
        return ui;
    }

    private static UISpawnerForWaypoint Spawner(GameObject ui, string name, GameObject prefab)
    {
        var spawner = UiChild(ui, name).AddComponent<UISpawnerForWaypoint>();
        Set(spawner, "m_Prefab", prefab);
        return spawner;
    }

    private static GameObject TextBox()
    {
        var box = Prefab("TextBox", typeof(RectTransform));
        Wire(box.AddComponent<UIUniversalTextBox>());
        Set(box.GetComponent<UIUniversalTextBox>(), "m_Outline", box.AddComponent<Outline>());
        return box;
    }

    // The wave bar: a row of wave icons and the boss icon (each with its number), the fill and the
    // kill counter.
    private static GameObject WaveBar()
    {
        var go = Prefab("WaveBar", typeof(RectTransform));
        var bar = go.AddComponent<UIWaveBar>();
        Set(bar, "m_TemplateWaveIcon", WaveIcon(go, "WaveIcon", 60f));
        Set(bar, "m_BossIcon", WaveIcon(go, "BossIcon", 80f));
        Set(bar, "m_Layout", UiChild<HorizontalLayoutGroup>(go, "Layout"));
        Set(bar, "m_SliderFill", UiChild(go, "Fill").transform);
        var counter = UiChild(go, "Counter");
        UiChild<Text>(counter, "Text");
        Set(bar, "m_Counter", counter.transform);
        return go;
    }

    private static GameObject WaveIcon(GameObject bar, string name, float width)
    {
        var icon = UiChild<Image>(bar, name).gameObject;
        icon.AddComponent<LayoutElement>().minWidth = width;
        UiChild<Text>(icon, "Number");
        return icon;
    }

    // The step after a daily mission's fight: back in game mode, the player takes the reward.
    private static SubMission TakeRewardStep(string name, System.Type type, GameObject whole = null)
    {
        var mission = Step<IMission>(name, out var step, type, whole);
        Tasks(mission, Task(mission, null));
        return step;
    }

    // The rescue HUD: the policeman's health bar.
    private static GameObject RescueUi()
    {
        var ui = Prefab("RescueNPCUI", typeof(RectTransform));
        Set(ui.AddComponent<RescueNPCUI>(), "m_HPSpawner", Bar<UIUniversalSliderBar>(ui, "HP"));
        return ui;
    }

    // Someone the player protects: a character with its AI, standing where it is put.
    private static GameObject Rescuee(string name)
    {
        var npc = Prefab(name, typeof(Rigidbody), typeof(Animator), typeof(CapsuleCollider), typeof(UnityEngine.AI.NavMeshAgent),
            typeof(CharacterInfo), typeof(ThirdPersonCharacter), typeof(ImprovedAICharacterControl), typeof(LifeControl), typeof(VisualGetInCar));
        Humanoid(npc);
        return npc;
    }

    // A mission's zombie spawner: count zombies, one a second from its start, from a box at a point.
    private static ZombieSpawner.ZombieMainSpawner DailyZombies(GameObject parent, Vector3 at, int count)
    {
        var go = MonsterSpawner("Zombies", at, false, new[] { "Zombie" }, new[] { Monster("DailyZombie", McLife.Zombie) }, new[] { count }, new[] { 40f });
        go.transform.SetParent(parent.transform, true);
        var main = go.GetComponent<ZombieSpawner.ZombieMainSpawner>();
        Set(main, "m_TimerBetweenSpawn", 1f);
        Set(main, "timeDelayBeforeSpawn", 0f);
        Set(main, "useFixedCount", true);
        Set(main, "FixedCount", count);
        return main;
    }

    private static ArrayPackets Packets(params Packet[] packets)
    {
        return new ArrayPackets { Packets = packets };
    }

    private static Packet Points(Packet packet, params (Vector3 At, int Type)[] points)
    {
        var elements = new PacketElement[points.Length];
        for (int i = 0; i < points.Length; i++) elements[i] = new PacketElement(points[i].At, points[i].Type);
        Set(packet, "m_Packet", elements);
        return packet;
    }

    // An array of items of a type the game keeps private.
    private static System.Array Items(object[] items)
    {
        var array = System.Array.CreateInstance(items[0].GetType(), items.Length);
        System.Array.Copy(items, array, items.Length);
        return array;
    }
}
