// The start: the story: the tutorial chain and story mission 2, each a WholeMissionControllerSpawner
// whose steps (SubMission prefabs) hold a mission with its tasks or a cutscene with its player and
// bubbles, and the objects the steps name; the story controller's table, the rewards the steps
// show, and the tutorial's hint panels.
using System.Collections.Generic;
using PrilaVan;
using UnityEditor.Events;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // Where the tutorial begins, away from the city's zombies, and the old man's house. The
    // vehicles stand off the road, beyond the traffic's lights.
    private static readonly Vector3 TutorialStart = new Vector3(0f, 0f, -15f);
    private static readonly Vector3 OldMan = new Vector3(-10f, 0f, 150f);
    // The health of the story's zombies, spawned in waves or one at a place.
    private const float StoryZombieHealth = 30f;

    // The bubble layout (screen pixels of a full HD screen) every cutscene's bubbles use.
    private const string BubbleLayout = "{\"MainPosition\":{\"x\":960,\"y\":860,\"z\":0},\"MainRotation\":{\"x\":0,\"y\":0,\"z\":0,\"w\":1}," +
        "\"MainScale\":{\"x\":1,\"y\":1,\"z\":1},\"TriPosition\":{\"x\":0,\"y\":-80,\"z\":0},\"TriRotation\":{\"x\":0,\"y\":0,\"z\":0,\"w\":1}," +
        "\"TriScale\":{\"x\":1,\"y\":1,\"z\":1},\"SWidth\":1920,\"SHeight\":1080}";

    private static void BuildStory()
    {
        StoryData();
        var root = new GameObject("Story");
        var owl = Child(root, "Owl");
        owl.AddComponent<Animator>();
        owl.AddComponent<OwlInCutScene>();
        owl.transform.position = TutorialStart + new Vector3(0f, 8f, 30f);

        // The old man's gate, which the shop steps close and open: its two leaves turn a
        // quarter turn on their hinges.
        Child(root, "Doors").AddComponent<Doors.WorldDoorController>();
        var gate = Child(root, "GrandpaGate");
        gate.transform.position = OldMan + new Vector3(0f, 0f, 8f);
        var gateControl = gate.AddComponent<Doors.GateControl>();
        Set(gateControl, "m_DoorId", "GrandpaGate");
        Set(gateControl, "m_Doors", new[] { GateLeaf(gate, "LeftLeaf", -2f, -90f), GateLeaf(gate, "RightLeaf", 2f, 90f) });

        // The steps are copied into their chain, which also holds the vehicles several steps use.
        var tutorialGo = Child(root, "TutorialMission");
        var mission2Go = Child(root, "StoryMission2");
        mission2Go.SetActive(false);
        var tutorial = Chain(tutorialGo, TutorialSteps(tutorialGo, owl.GetComponent<OwlInCutScene>()));
        var mission2 = Chain(mission2Go, Mission2Steps(mission2Go, owl.GetComponent<OwlInCutScene>()));

        Set(Object.FindObjectOfType<MiniKostilMissionController>(), "m_Missions", new[] { StoryIds("Tutorial", tutorial), StoryIds("Mission_2", mission2) });
    }

    // A gate leaf hinged at x metres from the gate's middle, closed across it, open turned by angle.
    private static object GateLeaf(GameObject gate, string name, float x, float angle)
    {
        var open = Nested(typeof(Doors.GateControl), "OpenCloseV3", "open", new Vector3(0f, angle, 0f));
        return Nested(typeof(Doors.GateControl), "Door", "name", name, "doorTR", Point(gate, name, new Vector3(x, 0f, 0f)), "useRot", true, "openCloseRot", open);
    }

    private static object StoryIds(string index, WholeMissionControllerSpawner mission)
    {
        return Nested(typeof(MiniKostilMissionController), "StoryMissionIDs", "Index", index, "CommonID", index, "DisplayID", index, "Mission", mission);
    }

    private static WholeMissionControllerSpawner Chain(GameObject go, List<SubMission> steps)
    {
        var chain = go.AddComponent<WholeMissionControllerSpawner>();
        Set(chain, "m_SubMissions", steps);
        steps.ForEach(Music);
        return chain;
    }

    // The music a step's scripts play (their m_AudioClip, the opening's m_IntroSound): the clips
    // are art, so each empty one gets a blank placeholder named after the step.
    private static void Music(SubMission step)
    {
        foreach (var script in step.GetComponentsInChildren<MonoBehaviour>(true))
            foreach (var field in new[] { "m_AudioClip", "m_IntroSound" })
                if (script.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.FieldType == typeof(AudioClip)
                    && SerializedFields.Get(script, field) == null)
                    Set(script, field, Resources.Load<AudioClip>("Music/" + step.name));
    }

    // ---- the tutorial ----

    private static List<SubMission> TutorialSteps(GameObject chain, OwlInCutScene owl)
    {
        var steps = new List<SubMission>();

        // Scene1: the owl tells the player of its master; the player's hands are shown meanwhile.
        var scene1 = Cutscene<Scene1>("Scene1", 27f, out var step,
            Call(0f, "Init_OnEnd"), Call(0.5f, "Dialog0"), Call(1f, "Dialog01", "player"), Call(2.5f, "Dialog1", "player"),
            Call(5f, "SovaDialog1", "owl"), Call(8f, "SovaDialog01", "owl"), Call(11f, "Dialog2", "player"), Call(14f, "SovaDialog2", "owl"),
            Call(17f, "Dialog3", "player"), Call(20f, "SovaDialog3", "owl"), Call(23f, "Dialog4", "player"), Call(26f, "OnEndScene1"));
        Set(scene1, "PlayerPosition", Point(step, "PlayerPosition", TutorialStart));
        var hands = Child(scene1.gameObject, "Hands");
        hands.SetActive(false);
        Set(scene1, "Hands", hands);
        steps.Add(Step(step, TutorialStart));

        // GameScene1: the attack hint; kill the zombie, then the two more, take the move hint and
        // walk to the cops.
        var mission1 = Mission<GameScene1>("GameScene1", out step);
        Set(mission1, "playerPosition", Point(step, "PlayerPosition", TutorialStart));
        var first = Task<KillWithSpawner>(step, "KillFirst", TutorialStart, mission1, "IsClickOnTutor1");
        Set(first, "m_Spawner", ZombieAt(step, "FirstZombie", TutorialStart + new Vector3(0f, 0f, 12f)));
        UnityEventTools.AddPersistentListener(first.m_OnActivation, mission1.OnActivation_KillFirst);
        var more = Task<MassiveKill>(step, "KillMore", TutorialStart, mission1, null);
        ZombieAt(more.gameObject, "Zombie1", TutorialStart + new Vector3(-4f, 0f, 16f));
        ZombieAt(more.gameObject, "Zombie2", TutorialStart + new Vector3(4f, 0f, 16f));
        UnityEventTools.AddPersistentListener(more.m_OnActivation, mission1.OnActivation_MassiveKill);
        var toCops = Task<Destination>(step, "GoToCops", TutorialStart + new Vector3(0f, 0f, 40f), mission1, "IsClickOnTutor2");
        UnityEventTools.AddPersistentListener(toCops.m_OnActivation, mission1.OnActivation_MassiveKill2);
        Tasks(mission1, first, more, toCops);
        steps.Add(Step(step, TutorialStart));

        // Scene2, GameScene2 and Scene3: the cops fight zombies; the player helps them kill ten
        // coming from the road, and the cop agrees to give him a car.
        var cops = TutorialStart + new Vector3(0f, 0f, 40f);
        var car = new Vector3(-6f, 0f, 64f);
        // The cops fight: no townsman's states.
        var cop = Npc("StoryCop");
        Object.DestroyImmediate(cop.GetComponent<NPC_HumanAI_Townspeople>(), true);
        var scene2 = Cutscene<Scene2>("Scene2", 15f, out step, Call(0.5f, "StopCopShooting"), Call(2f, "Dialog1", "player"),
            Call(5f, "Dialog2", "cop"), Call(8f, "Dialog3"), Call(9f, "Dialog4", "cop"), Call(12f, "Dialog5", "player"), Call(15f, "EndScene2"));
        Set(scene2, "PlayerPosition", Point(step, "PlayerPosition", cops));
        var scene2Cops = Cops(step, cops, cop);
        Set(scene2, "m_Cop", scene2Cops);
        // Its zombies are the cops' fight: each goes for the cop facing it, not for the player,
        // who has no control in the cutscene.
        Set(scene2, "m_Zombie", ZombieFor(ZombieAt(step, "Zombie", cops + new Vector3(0f, 0f, 12f)), scene2Cops[1]));
        var next = ZombieFor(ZombieAt(step, "NextZombie", cops + new Vector3(4f, 0f, 18f)), scene2Cops[2]);
        next.gameObject.SetActive(false);
        Set(scene2, "m_NextZombie", next);
        var nextTask = Child(step, "NextZombieWaypoint").AddComponent<Destination>();
        nextTask.gameObject.SetActive(false);
        Set(scene2, "m_NextZombieWaypoint", nextTask);
        Set(scene2, "m_ImmortalZombie", new IObjectForWaypoint[] { ZombieFor(ZombieAt(step, "ImmortalZombie", cops + new Vector3(-4f, 0f, 18f)), scene2Cops[0]) });
        steps.Add(Step(step, cops));

        var mission2 = Mission<GameScene2>("GameScene2", out step);
        Set(mission2, "StartPlayer", Point(step, "StartPlayer", cops));
        var wave = MonsterSpawner("Zombies", cops + new Vector3(0f, 0f, 20f), false, new[] { "Zombie" }, new[] { Zombie("StoryZombie") }, new[] { 10 }, new[] { StoryZombieHealth });
        wave.transform.SetParent(step.transform, true);
        Set(wave.GetComponent<ZombieSpawner.ZombieMainSpawner>(), "m_TimerBetweenSpawn", 0.5f);
        Set(mission2, "spawner", wave.GetComponent<ZombieSpawner.ZombieMainSpawner>());
        Tasks(mission2, Task<Trigger>(step, "KillTen", cops, mission2, "OnTrigger"));
        var guards = new List<SpawnerAndAI>();
        foreach (var guard in Cops(step, cops, cop))
            guards.Add(new SpawnerAndAI { m_CopsSpawners = guard });
        Set(step.AddComponent<SpawnCopsDefence>(), "STP", new[] { new SpawnToCop { ZBS = wave.GetComponentInChildren<ZombieSpawner.ZombieBoxSpawner>(), m_SCops = guards.ToArray() } });
        steps.Add(Step(step, cops));

        var scene3 = Cutscene<Scene3>("Scene3", 22f, out step, Call(0.5f, "Dialog1", "cop"), Call(3.5f, "Dialog2", "player"), Call(6.5f, "Dialog3", "player"),
            Call(9.5f, "Dialog4", "player"), Call(12.5f, "Dialog5"), Call(13.5f, "Dialog6", "cop"), Call(16.5f, "Dialog6_1", "cop"), Call(19.5f, "Dialog7", "player"), Call(22f, "EndScene3"));
        Set(scene3, "PlayerPosition", Point(step, "PlayerPosition", cops));
        Set(scene3, "m_Cop", Cops(step, cops, cop)[1]);
        Set(scene3, "m_CopCar", VehicleAt(step, "CopCar", car + new Vector3(6f, 0f, 0f)));
        Set(scene3, "CarForDialog6", Point(step, "CarForDialog6", car));
        steps.Add(Step(step, cops));

        // GameScene3: walk to the car, take the seat hint.
        var mission3 = Mission<GameScene3>("GameScene3", out step);
        Set(mission3, "StartPlayer", Point(step, "StartPlayer", TutorialStart + new Vector3(0f, 0f, 40f)));
        Set(mission3, "spawnCar", VehicleAt(chain, "CopsCar", car + new Vector3(-6f, 0f, 0f)));
        Set(mission3, "copCar", VehicleAt(chain, "CopCar", car + new Vector3(6f, 0f, 0f)));
        // The car the cop gives the player and he drives.
        var tutorialCar = VehicleAt(chain, "Car", car);
        var toCar = Task<Destination>(step, "GoToCar", car, mission3, null);
        UnityEventTools.AddPersistentListener(toCar.m_OnActivation, mission3.ShowTutor);
        Tasks(mission3, toCar, Task<Trigger>(step, "SeatHint", car, mission3, "Trigger"));
        steps.Add(Step(step, TutorialStart + new Vector3(0f, 0f, 40f)));

        // Scene4: the cop gives the player the car.
        var scene4 = Cutscene<Scene4>("Scene4", 4f, out step, Call(1f, "SetGogoInCar"), Call(4f, "EndScene4"));
        Set(scene4, "PlayerPosition", Point(step, "PlayerPosition", car + new Vector3(-3f, 0f, 0f)));
        Set(scene4, "m_CarSpawner", tutorialCar);
        Set(scene4, "Submission", Inactive(step, "Submission"));
        steps.Add(Step(step, car));

        // GameScene4: the driving hint, then drive the car to the old man.
        var mission4 = Mission<GameScene4>("GameScene4", out step);
        Set(mission4, "m_Car", tutorialCar);
        Set(mission4, "pack_spawner", new BatchSpawnerBase[0]);
        var colliders = Child(step, "Colliders");
        colliders.SetActive(false);
        Set(mission4, "active_colliders", colliders);
        var road = Child(step, "RoadAnalytic").AddComponent<TriggerZonesAnalytics>();
        Set(road, "m_Timers", new[] { 10f, 20f });
        var events = new TriggerZonesEvents();
        Set(events, "m_Triggers", new[] { Nested(typeof(TriggerZonesEvents), "TriggerInfo", "m_Trigger", Zone(step, "Road", (car + OldMan) / 2f, 8f * Vector3.one)) });
        Set(road, "m_TriggersEvents", events);
        Set(mission4, "m_RoadAnalytic", road);
        Tasks(mission4, Task<Destination>(step, "DriveToOldman", OldMan, mission4, null));
        // A flipped car is put back on its wheels at the start; the player's health stays above a third.
        var respawn = Child(step, "Respawn");
        respawn.transform.position = car;
        Set(respawn.AddComponent<Respawn>(), "obj", tutorialCar);
        step.AddComponent<PlayerMustNotDie>();
        steps.Add(Step(step, car));

        // Scene5: the old man waves and greets the player; he stays by his house.
        var scene5 = Cutscene<Scene5>("Scene5", 7f, out step, Call(0.5f, "StartWaveAnimation"), Call(1f, "Dialog1", "old1"),
            Call(4f, "Dialog11", "old1"), Call(7f, "EndScene5"));
        Set(scene5, "PlayerPosition", Point(step, "PlayerPosition", OldMan + new Vector3(0f, 0f, -3f)));
        var oldman = Child(step, "OldMan").AddComponent<SpawnerForWaypoint>();
        oldman.transform.position = OldMan;
        var oldmanPrefab = new GameObject("OldMan");
        oldmanPrefab.AddComponent<Animator>();
        Set(oldman, "m_Prefab", Resources.AsPrefab(oldmanPrefab));
        Set(scene5, "oldman", oldman);
        Set(scene5, "Submission", Inactive(step, "Submission"));
        steps.Add(Step(step, OldMan));

        // GameScene5: the first reward.
        Mission<GameScene5>("GameScene5", out step);
        steps.Add(Step(step, OldMan));

        // Scene6 and GameScene6: the old man sends the player to buy a real gun: at the weapon shop
        // the shop's tutorial leads him to a submachine gun.
        var shop = WeaponShopDoor + new Vector3(0f, 0f, 6f);
        var scene6 = Cutscene<Scene6>("Scene6", 8f, out step, Call(0.5f, "Dialog1", "old1"), Call(4.5f, "Dialog2", "old1"), Call(8f, "EndScene"));
        Set(scene6, "PlayerPosition", Point(step, "PlayerPosition", OldMan + new Vector3(0f, 0f, -3f)));
        Set(scene6, "Submission", Inactive(step, "Submission"));
        steps.Add(Step(step, OldMan));
        var mission6 = Mission<GameScene6>("GameScene6", out step);
        Set(mission6, "m_TriggerZone", Zone(step, "WeaponShop", WeaponShopDoor, new Vector3(3f, 3f, 3f)));
        Set(mission6, "m_PlayerPosition", Point(step, "PlayerPosition", shop));
        Set(mission6, "m_ForLookAtCam", Point(step, "LookAt", WeaponShopDoor));
        Tasks(mission6, Task<Trigger>(step, "BuyWeapon", WeaponShopDoor, mission6, "Condition_BuyWeapon"));
        steps.Add(Step(step, shop));

        // Scene7, GameScene7 and Scene8: the old man's farm in the forest is taken by evil spirits;
        // the player goes there, and the monsters rush at him.
        var forest = EntsArenaAt;
        var farm = forest + new Vector3(0f, 0f, 15f);
        var scene7 = Cutscene<Scene7>("Scene7", 7f, out step, Call(0.5f, "Dialog1", "old1"), Call(2.5f, "Dialog2", "old1"), Call(4.5f, "Dialog3", "old1"), Call(7f, "EndScene"));
        Set(scene7, "m_Submission", Inactive(step, "Submission"));
        Set(scene7, "m_PlayerPos", Point(step, "PlayerPosition", OldMan + new Vector3(0f, 0f, -3f)));
        Set(scene7, "m_MonstersParent", Monsters(step, "Monsters", farm, 3));
        Set(scene7, "m_ForLookAtCam", Point(step, "LookAt", OldMan));
        Set(scene7, "m_plTarg", Point(step, "PlayerTarget", OldMan + new Vector3(0f, 0f, -10f)));
        steps.Add(Step(step, OldMan));
        var mission7 = Mission<GameScene7>("GameScene7", out step);
        Set(mission7, "m_TriggerZone", Zone(step, "Farm", forest, 8f * Vector3.one));
        Set(mission7, "m_MonstersParent", Monsters(step, "Monsters", farm, 3));
        Set(mission7, "m_ForLookAtCam", Point(step, "LookAt", forest));
        Set(mission7, "m_PlayerPosition", Point(step, "PlayerPosition", OldMan + new Vector3(0f, 0f, -10f)));
        Tasks(mission7, Task<Trigger>(step, "GoToFarm", forest, mission7, "ConditionGoToZone"));
        steps.Add(Step(step, OldMan + new Vector3(0f, 0f, -10f)));
        var scene8 = Cutscene<Scene8>("Scene8", 6f, out step, Call(1f, "FadeOutStart"), Call(6f, "EndScene"));
        Set(scene8, "m_PlayerPosition", Point(step, "PlayerPosition", forest));
        Set(scene8, "taskPreWave", Monsters(step, "PreWave", farm, 3));
        Set(scene8, "monsterTargetParent", Monsters(step, "Targets", forest + new Vector3(0f, 0f, 5f), 3, false));
        Set(scene8, "flickImage", UiChild<Image>(step, "Flick"));
        Set(scene8, "flickCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        steps.Add(Step(step, forest));

        // EDMGameScene1 and EDMGameScene2: in the forest the player holds out the Ents' waves, then
        // kills their boss (the story's preset: a story mission is running).
        var (waves, boss) = EntsSteps(chain, forest);
        steps.Add(waves);
        steps.Add(boss);

        // Scene9 and GameScene9: the owl tells the player he made it; back to the old man.
        var scene9 = Cutscene<Scene9>("Scene9", 9f, out step, Call(0.5f, "OnEnd_HandsUp"), Call(2.5f, "OnEnd_OwlFly"),
            Call(5f, "OnEnd_Owl2Phrase"), Call(7.5f, "OnEnd_OwlFlyOut"), Call(9f, "OnEnd_EndScene"));
        Set(scene9, "m_PlayerPosition", Point(step, "PlayerPosition", forest));
        var handsUp = Child(step, "Hands");
        handsUp.SetActive(false);
        Set(scene9, "m_PlayerHands", handsUp.AddComponent<Animator>());
        Set(scene9, "m_OwlInCutScene", owl);
        // The owl holds as this point's child (FlyFast): it lies beside the owl, not in the step,
        // whose copy goes with the owl in it when the step ends.
        Set(scene9, "m_HandsUp_FlyTarget", Point(owl.transform.parent.gameObject, "OwlHandsUp", forest + new Vector3(0f, 2f, 2f)));
        Set(scene9, "m_HandsUp_LookTarget", Point(step, "OwlLook", forest + new Vector3(0f, 1.7f, 0f)));
        Set(scene9, "m_OwlFlyOut_FlyAtMoon", Point(step, "Moon", forest + new Vector3(0f, 60f, 100f)));
        steps.Add(Step(step, forest));
        var mission9 = Mission<GameScene9>("GameScene9", out step);
        Set(mission9, "m_Ents", Child(step, "Ents").transform);
        Set(mission9, "m_ForLookAtCam", Point(step, "LookAt", OldMan));
        Set(mission9, "m_TriggerZone", Zone(step, "OldMansYard", OldMan, 6f * Vector3.one));
        // Its task waits for a condition the step never meets: the old man's yard ends it.
        Tasks(mission9, Task<Trigger>(step, "GoToOld", OldMan, mission9, "Condition_GoToOld"));
        steps.Add(Step(step, forest));

        // Scene10 and GameScene10: the old man thanks the player and rewards him.
        var scene10 = Cutscene<Scene10>("Scene10", 5f, out step, Call(0.5f, "OnEnd_Old1Phrase", "old1"), Call(2.5f, "OnEnd_Old2Phrase", "old1"), Call(5f, "OnEnd_EndScene"));
        Set(scene10, "m_PlayerPosition", Point(step, "PlayerPosition", OldMan));
        steps.Add(Step(step, OldMan));
        var mission10 = Mission<GameScene10>("GameScene10", out step);
        Tasks(mission10, Task<Trigger>(step, "TakeReward", OldMan, mission10, "Condition_ScreenScore"));
        steps.Add(Step(step, OldMan));
        var after10 = Cutscene<AfterScene10>("AfterScene10", 6.5f, out step, Call(0.5f, "OnEnd_Old1Phrase", "old1"), Call(3.5f, "OnEnd_Old2Phrase", "old1"), Call(6.5f, "OnEnd_EndScene"));
        Set(after10, "m_PlayerPosition", Point(step, "PlayerPosition", OldMan));
        steps.Add(Step(step, OldMan));

        // Scene11 and GameScene11: the Ents hurt the player; he buys a first aid kit in the aid shop.
        var aid = AidShopDoor + new Vector3(0f, 0f, 6f);
        var scene11 = Cutscene<Scene11>("Scene11", 5f, out step, Call(0.5f, "OnEnd_Old1Phrase"), Call(2.5f, "OnEnd_Old2Phrase"), Call(5f, "OnEnd_EndScene"));
        Set(scene11, "m_PlayerPosition", Point(step, "PlayerPosition", aid));
        steps.Add(Step(step, aid));
        var mission11 = Mission<GameScene11>("GameScene11", out step);
        Set(mission11, "m_TriggerZone", Zone(step, "AidShop", AidShopDoor, new Vector3(3f, 3f, 3f)));
        Tasks(mission11, Task<Trigger>(step, "BuyAid", AidShopDoor, mission11, "AidTutorial_Condition"));
        steps.Add(Step(step, aid));
        return steps;
    }

    // ---- story mission 2 ----

    private static List<SubMission> Mission2Steps(GameObject chain, OwlInCutScene owl)
    {
        var steps = new List<SubMission>();
        var home = TutorialStart + new Vector3(0f, 0f, 40f);
        steps.AddRange(BuyMissionSteps(owl));

        // PreSceneMission_2_1: the owl comes: grandma is under attack.
        var pre1 = Cutscene<PreSceneMission_2_1>("PreSceneMission_2_1", 19f, out var step,
            Call(0f, "OwlIncoming", 2f), Call(2f, "OwlSpeak"), Call(2.5f, "Dialog00", "owl"), Call(5.5f, "Dialog01", "owl"),
            Call(8.5f, "Dialog02", "owl"), Call(11.5f, "Dialog03", "player"), Call(14.5f, "Dialog04", "owl"), Call(17.5f, "OwlHold"),
            Call(17.5f, "Dialog05", "owl"), Call(19f, "EndCutScene"));
        Set(pre1, "owl", owl);
        Set(pre1, "owlPlace", Point(step, "OwlPlace", home + new Vector3(2f, 2f, 2f)));
        Set(pre1, "m_AdditionalIDForAnalytic", "9.3.2");
        steps.Add(Step(step, home));

        // GameScene2_1_GoToGrandma: get on the bike and ride to grandma. The bike is left blocked
        // by the zombies round her; grandma rides home on another standing near.
        var moto = VehicleAt(chain, "Moto", new Vector3(-12f, 0f, 66f));
        var grandmaPlace = new Vector3(-50f, 0f, 40f);
        var toGrandma = Mission<GameScene2_1_GoToGrandma>("GameScene2_1_GoToGrandma", out step);
        Set(toGrandma, "motoSpawner", moto);
        Set(toGrandma, "spawnGroups", new BatchSpawnerBase[0]);
        Tasks(toGrandma, Task<GetIn>(step, "SeatOnBike", moto.transform.position, toGrandma, null), Task<Destination>(step, "ToGrandma", grandmaPlace, toGrandma, null));
        steps.Add(Step(step, home));

        // PreSceneMission_2_2 and GameScene2_2_KillBarrelsAndGoToGrandma2: the owl shows the
        // barrels in the way; the player rides on to where the zombies surround grandma.
        var grandma2 = new Vector3(-60f, 0f, 110f);
        var pre2 = Cutscene<PreSceneMission_2_2>("PreSceneMission_2_2", 14f, out step, Call(0.5f, "HandUpAndStartOwl", 2f), Call(2.5f, "CoolDownOwl"),
            Call(3f, "OwlSpeak"), Call(3f, "Dialog01", "owl"), Call(7f, "Dialog02", "owl"), Call(11f, "Dialog03", "player"), Call(12.5f, "OwlFlyToSpaaaaaaace"), Call(14f, "EndCutScene"));
        var hands = Child(step, "Hands").AddComponent<Animator>();
        Set(pre2, "handsAnim", hands);
        Set(pre2, "owl", owl);
        // Beside the owl, as Scene9's hold point.
        Set(pre2, "owlPlace", Point(owl.transform.parent.gameObject, "OwlPlace", grandmaPlace + new Vector3(0f, 2f, 2f)));
        Set(pre2, "owlSpace", Point(step, "OwlSpace", grandmaPlace + new Vector3(0f, 60f, 100f)));
        steps.Add(Step(step, grandmaPlace));
        var toGrandma2 = Mission<GameScene2_2_KillBarrelsAndGoToGrandma2>("GameScene2_2_KillBarrelsAndGoToGrandma2", out step);
        Set(toGrandma2, "motoSpawner", moto);
        Set(toGrandma2, "grandmaPoint", Point(step, "GrandmaPoint", grandma2));
        Set(toGrandma2, "triggerArea", Zone(step, "GrandmaArea", grandma2, new Vector3(20f, 4f, 20f)).GetComponent<BoxCollider>());
        Tasks(toGrandma2, Task<Trigger>(step, "Last", grandma2, toGrandma2, "LastTrigger"));
        steps.Add(Step(step, grandmaPlace));

        // PreSceneMission_2_3 and GameScene2_3_KillZombies: the zombies attack grandma, one every
        // 2 s; the player kills thirty of them, or holds them off a minute.
        var pre3 = Cutscene<PreSceneMission_2_3>("PreSceneMission_2_3", 4f, out step, Call(0.5f, "PLAYER_OnEnd", "player"), Call(4f, "EndCutScene"));
        Set(pre3, "grandmaPoint", Point(step, "GrandmaPoint", grandma2));
        steps.Add(Step(step, grandma2));
        var save = Mission<GameScene2_3_KillZombies>("GameScene2_3_KillZombies", out step);
        Set(save, "m_GrandmaPosition", Point(step, "GrandmaPoint", grandma2));
        Set(save, "motoSpawner", moto);
        var horde = MonsterSpawner("Zombies", grandma2 + new Vector3(0f, 0f, 12f), false, new[] { "Zombie" }, new[] { Zombie("StoryZombie") }, new[] { 30 }, new[] { StoryZombieHealth });
        horde.transform.SetParent(step.transform, true);
        Set(horde.GetComponent<ZombieSpawner.ZombieMainSpawner>(), "m_TimerBetweenSpawn", 2f);
        Set(save, "zombieMainSpawner", horde.GetComponent<ZombieSpawner.ZombieMainSpawner>());
        Tasks(save, Task<Trigger>(step, "Kills", grandma2, save, "KillsTrigger"));
        steps.Add(Step(step, grandma2));

        // PreSceneMission_2_4: grandma asks to be taken home.
        Cutscene<PreSceneMission_2_4>("PreSceneMission_2_4", 8f, out step, Call(0.5f, "Dialog01", "grandma"), Call(4.5f, "Dialog02", "grandma"));
        steps.Add(Step(step, grandma2));

        // GameScene2_4_GoToMoto: walk to the bike and get on it.
        var bike = grandma2 + new Vector3(8f, 0f, -6f);
        // Her bike does not fall when hit (BlockMotoFall): the ride home gives the rider no way off
        // and on again, which is what sets a fallen bike upright.
        var grandmasBike = Resources.AsPrefab(Bike(MotoKinds.AngryAndy));
        grandmasBike.GetComponent<MotoDetails>().BlockMotoFall = true;
        var bikeSpawner = VehicleAt(chain, "Bike", bike, grandmasBike);
        var toBike = Mission<GameScene2_4_GoToMoto>("GameScene2_4_GoToMoto", out step);
        Set(toBike, "motoSpawner", bikeSpawner);
        Tasks(toBike, Task<GetIn>(step, "SeatOnBike", bike, toBike, null));
        steps.Add(Step(step, home));

        // PreSceneMission_2_5 and GameScene2_5_GoToGrandmaHouse: grandma gets on behind the player,
        // who drives her home.
        var grandmaHouse = home + new Vector3(-30f, 0f, 60f);
        var pre5 = Cutscene<PreSceneMission_2_5>("PreSceneMission_2_5", 6f, out step, Call(0.5f, "GrandmaAnimationKostyl"), Call(3f, "DisableGrandmaKostyl"), Call(6f, "EndCutScene"));
        Set(pre5, "motoSpawner", bikeSpawner);
        var grandma = Child(step, "Grandma").AddComponent<SpawnerForWaypoint>();
        grandma.transform.position = bike + new Vector3(2f, 0f, 0f);
        Set(grandma, "m_Prefab", Prefab("Grandma", typeof(Animator), typeof(GrandmaAnimatorShell)));
        Set(pre5, "grandmaSpawner", grandma);
        steps.Add(Step(step, bike));
        var toHouse = Mission<GameScene2_5_GoToGrandmaHouse>("GameScene2_5_GoToGrandmaHouse", out step);
        Set(toHouse, "m_VehSpawn", bikeSpawner);
        Tasks(toHouse, Task<Destination>(step, "GrandmaHouse", grandmaHouse, toHouse, null));
        steps.Add(Step(step, bike));

        // PreSceneMission_2_6 and PostSceneMission_2_6: grandma thanks the player, who gets off the
        // bike; the bike stays in the city.
        Cutscene<PreSceneMission_2_6>("PreSceneMission_2_6", 8f, out step, Call(0.5f, "Dialog01", "grandma"), Call(4f, "Dialog02", "grandma"), Call(8f, "EndCutScene"));
        steps.Add(Step(step, home));
        var post = Cutscene<PostSceneMission_2_6>("PostSceneMission_2_6", 8f, out step, Call(0.5f, "Dialog03", "grandma"), Call(4f, "Dialog04", "grandma"), Call(8f, "EndCutScene"));
        Set(post, "teleportOut", Point(step, "TeleportOut", home));
        Set(post, "motoSpawner", bikeSpawner);
        steps.Add(Step(step, home));

        // GameScene2_6_TakeReward: the reward of mission 2.
        var reward = Mission<GameScene2_6_TakeReward>("GameScene2_6_TakeReward", out step);
        Tasks(reward, Task<Trigger>(step, "TakeReward", home, reward, "Condition_ScreenScore"));
        steps.Add(Step(step, home));
        return steps;
    }

    // ---- buying a mission ----

    // CutSceneMission_TutorialBuyMission and GameScene2_1_BuyGrandmaDaily, before mission 2's owl
    // (the analytics number them after Scene11): by the aid shop the owl tells the player that
    // missions can be bought, and the shop's door, off since GameScene11, takes him in again; the
    // player turns to the owl and back. Then the tutorial's hint opens the daily list, in whose
    // tutorial he buys grandma's mission.
    private static List<SubMission> BuyMissionSteps(OwlInCutScene owl)
    {
        var steps = new List<SubMission>();
        var aid = AidShopDoor + new Vector3(0f, 0f, 6f);
        var owlPlace = AidShopDoor + new Vector3(2f, 2f, 2f);
        var talk = Cutscene<CutSceneMission_TutorialBuyMission>("CutSceneMission_TutorialBuyMission", 9f, out var step,
            Call(0f, "OwlIncoming", 2f), Call(0.5f, "TurnToOwl"), Call(2f, "OwlSpeak"), Call(2.5f, "Dialog00", "owl"),
            Call(5.5f, "Dialog01", "owl"), Call(8f, "TurnBack"), Call(9f, "EndCutScene"));
        Set(talk, "owl", owl);
        Set(talk, "owlPlace", Point(step, "OwlPlace", owlPlace));
        // Where the player looks: from the shop to the owl, and back.
        var look = Point(step, "PlayerLookAt", AidShopDoor + new Vector3(0f, 1.7f, -3f)).gameObject.AddComponent<MyTween.MyTweenPosition>();
        look.currentPositionType = MyTween.MyTweenPosition.PositionType.GlobalPosition;
        look.From = look.transform.position;
        look.To = owlPlace;
        look.Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        look.enabled = false;
        Set(talk, "playerLookAt", look);
        steps.Add(Step(step, aid));

        var buy = Mission<GameScene2_1_BuyGrandmaDaily>("GameScene2_1_BuyGrandmaDaily", out step);
        Tasks(buy, Task<Trigger>(step, "BuyGrandmaDaily", aid, buy, "MissionIsBuying"));
        steps.Add(Step(step, aid));
        // The tutorial panel's button that opens the daily list, shown by the step.
        var panel = Object.FindObjectOfType<TutorialPanel>();
        var open = ClickButton(panel.gameObject, "TutorDailyButton", panel.OnPressBtn);
        open.SetActive(false);
        Set(panel, "m_TutorDailyBut", open);
        return steps;
    }

    // ---- mission data ----

    // The rewards the story's steps show, added to the start-mission table, and the tutorial's
    // hint panels.
    private static void StoryData()
    {
        var start = Object.FindObjectOfType<ControllerStartMission>();
        var table = new List<ControllerStartMission.StartMissionParameters>(
            SerializedFields.Get<ControllerStartMission.StartMissionParameters[]>(start, "m_StartMissionParameters")
            ?? new ControllerStartMission.StartMissionParameters[0]);
        // The first pays the gun and the five clips the weapon shop's tutorial buys, the second the
        // first aid kit the aid shop's tutorial sells next.
        foreach (var (name, reward) in new[] { ("Tutorial1", 6000), ("Tutorial2", 300), ("Tutorial3", 300) })
            table.Add(new ControllerStartMission.StartMissionParameters
            {
                MissionName = name,
                NewReward = Reward(reward),
                m_LocalizationTexts = new TempLocalization(),
            });
        Set(start, "m_StartMissionParameters", table.ToArray());

        var panel = Object.FindObjectOfType<TutorialPanel>();
        panel.Button = Buttons(panel.gameObject, "Hint", 1);
        var nodes = new List<object>();
        foreach (TypeTutorPanel type in System.Enum.GetValues(typeof(TypeTutorPanel)))
        {
            var hint = UiChild<Image>(panel.gameObject, type + "Hint").gameObject;
            hint.SetActive(false);
            nodes.Add(Nested(typeof(TutorialPanel), "Node", "Type", type, "m_ActiveObjects", new[] { hint }));
        }
        Set(panel, "m_Panels", nodes.ToArray());

        // The weapon shop's tutorial over the shop window: its hints in turn (the category, the gun,
        // buy, ammo, exit), each pressed where it shows.
        var window = Object.FindObjectOfType<UIPausePanel>().ShopAndHouse;
        var tutor = UiChild<WeaponShopTutorial>(window.gameObject, "WeaponShopTutorial");
        tutor.gameObject.SetActive(false);
        Set(tutor, "m_TutorialButtons", Buttons(tutor.gameObject, "Buttons", 5));
        Set(tutor, "m_UIShopAndHouse", window);
        foreach (var hint in new[] { "m_Category", "m_SelectWeapon", "m_BuyWeapon", "m_BuyAmmo", "m_Exit" })
            Set(tutor, hint, UiChild(tutor.gameObject, hint.Substring(2)));
        Set(tutor, "m_AmmoCount", UiChild<Text>(tutor.gameObject, "AmmoCount"));
        Set(Child(panel.gameObject, "WeaponShopTutorialInstance").AddComponent<WeaponShopTutorialInstance>(), "m_UI", tutor);
    }

    // A reward of the main loop: the plain one and the one after an ad (three times more).
    private static ControllerStartMission.StartMissionParameters.RewardInfo Reward(int money)
    {
        var info = new ControllerStartMission.StartMissionParameters.RewardInfo();
        Set(info, "rewards", new[]
        {
            new ControllerStartMission.StartMissionParameters.RewardInfo.RewardItem { id = DailyLoop.DefaultMainLoopID, ads = false, reward = money },
            new ControllerStartMission.StartMissionParameters.RewardInfo.RewardItem { id = DailyLoop.DefaultMainLoopID, ads = true, reward = 3 * money },
        });
        return info;
    }

    // ---- step helpers ----

    // A step prefab: its SubMission and where a restart puts the player.
    private static SubMission Step(GameObject step, Vector3 respawn)
    {
        var sub = step.AddComponent<SubMission>();
        sub.MissionRespawnPoint = Point(step, "RespawnPoint", respawn);
        Resources.AsPrefab(step);
        return sub;
    }

    private static T Mission<T>(string name, out GameObject step) where T : IMission
    {
        step = new GameObject(name);
        return step.AddComponent<T>();
    }

    // A cutscene step: the cutscene, its bubbles (the player's, the owl's, grandma's, the old
    // man's and the cop's) and its player with the timed calls.
    private static T Cutscene<T>(string name, float duration, out GameObject step, params CutscenePlayer.TimedCall[] calls) where T : AbstractCutscene
    {
        step = new GameObject(name);
        var cutscene = Child(step, "Cutscene");
        var scene = cutscene.AddComponent<T>();
        var bubbles = new List<BubblePos>();
        foreach (var (bubble, voice) in new[] { ("player", SimsTalkType.None), ("owl", SimsTalkType.None), ("grandma", SimsTalkType.Grandma), ("old1", SimsTalkType.None), ("cop", SimsTalkType.None) })
            bubbles.Add(new BubblePos { Name = bubble, JSON = BubbleLayout, VoiceType = voice });
        Set(cutscene.AddComponent<BubbleController>(), "m_BubblePositions", bubbles.ToArray());
        var player = cutscene.AddComponent<CutscenePlayer>();
        Set(player, "m_Duration", duration);
        Set(player, "m_Calls", calls);
        return scene;
    }

    private static CutscenePlayer.TimedCall Call(float time, string method, string bubble = null)
    {
        return new CutscenePlayer.TimedCall { Time = time, Method = method, StringParameter = bubble };
    }

    private static CutscenePlayer.TimedCall Call(float time, string method, float value)
    {
        return new CutscenePlayer.TimedCall { Time = time, Method = method, FloatParameter = value };
    }

    // A task of a mission, at a place, met when the mission's condition method holds (always
    // without one).
    private static T Task<T>(GameObject step, string name, Vector3 position, IMission mission, string condition) where T : SimpleWaypoint
    {
        var task = Child(step, name).AddComponent<T>();
        task.transform.position = position;
        if (condition != null)
        {
            Set(task.m_Condition, "Target", mission.gameObject);
            Set(task.m_Condition, "Script", mission.GetType().FullName);
            Set(task.m_Condition, "Event", condition);
        }
        return task;
    }

    private static void Tasks(IMission mission, params SimpleWaypoint[] tasks)
    {
        Set(mission, "m_Tasks", new List<SimpleWaypoint>(tasks));
    }

    // A spawner of a vehicle the step names: the given prefab, else a car (which stands for mission
    // 2's first bike: GameScene2_3_KillZombies reads CarDetails off it).
    private static SpawnerForWaypoint VehicleAt(GameObject parent, string name, Vector3 position, GameObject prefab = null)
    {
        var spawner = Child(parent, name).AddComponent<SpawnerForWaypoint>();
        spawner.transform.position = position;
        Set(spawner, "m_Prefab", prefab != null ? prefab : Resources.AsPrefab(Car(CarsKinds.AlfaTown)));
        return spawner;
    }

    private static GameObject Inactive(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.SetActive(false);
        return go;
    }

    // A row of places, each holding a monster (as its first child) or none.
    private static Transform Monsters(GameObject parent, string name, Vector3 position, int count, bool monsters = true)
    {
        var row = Point(parent, name, position);
        for (int i = 0; i < count; i++)
        {
            var place = Point(row.gameObject, name + i, new Vector3(3f * i - 3f, 0f, 0f)).gameObject;
            if (monsters) Zombie("FarmMonster").transform.SetParent(place.transform, false);
        }
        return row;
    }

    // The three cops by the road, each from its spawner.
    private static IObjectForWaypoint[] Cops(GameObject step, Vector3 position, GameObject cop)
    {
        var cops = new IObjectForWaypoint[3];
        for (int i = 0; i < cops.Length; i++)
        {
            cops[i] = Child(step, "Cop" + i).AddComponent<SpawnerForWaypoint>();
            cops[i].transform.position = position + new Vector3(3f * i - 3f, 0f, 5f);
            Set(cops[i], "m_Prefab", cop);
        }
        return cops;
    }

    // A zombie spawner's zombie set to go for what another spawner holds.
    private static SpawnerForWaypoint ZombieFor(SpawnerForWaypoint zombie, IObjectForWaypoint target)
    {
        var overrider = zombie.gameObject.AddComponent<OverrideMcLifeMover>();
        Set(overrider, "overrideTarget", true);
        Set(overrider, "targetSpawner", target);
        return zombie;
    }

    // A spawner of a zombie at a place, as a task's target; the game's override gives the zombie
    // it spawns the story zombies' health.
    private static SpawnerForWaypoint ZombieAt(GameObject parent, string name, Vector3 position)
    {
        var spawner = Child(parent, name).AddComponent<SpawnerForWaypoint>();
        spawner.transform.position = position;
        Set(spawner, "m_Prefab", Zombie("StoryZombie"));
        var health = spawner.gameObject.AddComponent<OverrideLifeControlOnSpawn>();
        Set(health, "CurrentHP", StoryZombieHealth);
        Set(health, "MaxHP", StoryZombieHealth);
        return spawner;
    }
}
