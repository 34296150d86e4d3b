// The start: the city round the player: ground, the walkers' lane net and spawner, the police, the
// traffic and the zombies.
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;
using UnityEngine.AI;

public static partial class GameScene
{
    // The ground of the city, on the layer the zombie spawners' free-place test leaves out.
    private const int GroundLayer = 16;

    private static void BuildGround()
    {
        var ground = new GameObject("Ground");
        ground.layer = GroundLayer;
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
    }

    // Sidewalks: four straight lanes, a square of side 70 round the start, points 2 m apart.
    private static void BuildLanes()
    {
        var lanes = new LaneController[4];
        for (int i = 0; i < lanes.Length; i++)
        {
            var points = new Vector3[101];
            float side = i % 2 == 0 ? -35f : 35f;
            for (int p = 0; p < points.Length; p++)
            {
                float along = -100f + 2f * p;
                points[p] = i < 2 ? new Vector3(side, 0f, along) : new Vector3(along, 0f, side);
            }
            lanes[i] = new LaneController
            {
                ID = i, points = points, CountPoints = (short)points.Length,
                lanesFromStart = new LaneController.LaneToLane[0], lanesFromEnd = new LaneController.LaneToLane[0],
            };
        }
        new GameObject("Lanes").AddComponent<MetaLanesController>().lanes = lanes;
    }

    private static void BuildWalkers()
    {
        var walkers = new GameObject("Walkers").AddComponent<WalkerMetaController>();
        Set(walkers, "walkerPrefabs", new[] { Npc("Townsman") });
        new GameObject("HumanSounds").AddComponent<NPC_HumanSoundsData>();
    }

    // The police: FMPoliceInit hands the shared ControllerMiscPolice and the player to the parts
    // below it. The police HUD (stars, busted and crime bars) sits in the game panel.
    private static void BuildPolice(InfoBar bars)
    {
        var police = new GameObject("Police");
        police.AddComponent<FMPoliceInit>();
        var misc = Child(police, "ControllerMiscPolice").AddComponent<ControllerMiscPolice>();
        var cops = Child(police, "FMPoliceController").AddComponent<FMPoliceController>();
        var cop = Npc("Cop");
        Set(cop.GetComponent<NPC_HumanAI_Townspeople>(), "<IsCop>k__BackingField", true);
        Set(cops, "m_PolicePrefabs", new List<GameObject> { cop });
        Set(cops, "m_PoliceController", misc);
        Set(cops, "m_ActionStar", 1);
        Set(cops, "m_EndActionStar", 5);
        // Police cars, each with a cop taken from its own passenger controller, which spawns none
        // on the streets; it takes a walker point anywhere on the map (the car seats him), as the
        // points of this small town are too few for a ring round the player.
        var passengers = Child(police, "FMPolicePassengers").AddComponent<FMPoliceController>();
        Set(passengers, "m_MinRadiusSpawn", 0f);
        Set(passengers, "m_MaxRadiusSpawn", 1000f);
        Set(passengers, "m_PolicePrefabs", new List<GameObject> { cop });
        Set(passengers, "m_PoliceController", misc);
        Set(passengers, "m_IsSpawningOnDistance", false);
        Set(passengers, "m_MaxPolicemansNumber", 6);
        Set(passengers, "m_ActionStar", 1);
        Set(passengers, "m_EndActionStar", 5);
        var carCops = Child(police, "FMPoliceTraffic").AddComponent<FMPoliceTraffic>();
        Set(carCops, "m_PolicePrefabs", new List<GameObject> { PoliceCar() });
        Set(carCops, "m_PoliceController", misc);
        Set(carCops, "m_Passangers", passengers);
        Set(carCops, "m_ActionStar", 1);
        Set(carCops, "m_EndActionStar", 5);
        var ui = Child(police, "ControllerUIPolice").AddComponent<ControllerUIPolice>();
        ui.Stars = (UIPoliceStars)bars.PoliceStars;
        Wire(ui).BustedMessage.SetActive(false);
        Child(police, "EventsHandlerPolice").AddComponent<EventsHandlerPolice>();
        var sound = Child(police, "SoundPolice");
        Set(sound.AddComponent<SoundPolice>(), "source", sound.AddComponent<AudioSource>());
    }

    // A townsman prefab as the editor's NPC set-up makes it: the character, its AI, the walker
    // that follows the lanes, voice and debug helper.
    private static GameObject Npc(string name)
    {
        var npc = new GameObject(name);
        npc.AddComponent<Rigidbody>();
        npc.AddComponent<Animator>();
        npc.AddComponent<CapsuleCollider>();
        npc.AddComponent<NavMeshAgent>();
        npc.AddComponent<CharacterInfo>();
        npc.AddComponent<ThirdPersonCharacter>();
        npc.AddComponent<ImprovedAICharacterControl>();
        npc.AddComponent<LifeControl>();
        npc.AddComponent<VisualGetInCar>();
        Humanoid(npc);
        var main = npc.AddComponent<NPC_AI_Main>();
        main.npc_AI_LifeForm = NPC_AI_MLifeForm.Human;
        main.npc_AI_Occupation = NPC_AI_MOccupation.Townspeople;
        main.npc_AI_RandomBehaviorOnStart = true;
        main.npc_AI_RandomVoiceOnStart = true;
        npc.AddComponent<NPC_HumanAI_Controller>();
        npc.AddComponent<WalkerController>();
        npc.AddComponent<NPC_HumanSoundController>();
        main.npc_AudioSource = npc.AddComponent<AudioSource>();
        npc.AddComponent<AI_Debug>();
        npc.AddComponent<NPC_HumanAI_Townspeople>();
        return Resources.AsPrefab(npc);
    }

    // Roads: two lanes (one each way) along z, 20 m east of the start, points 2 m apart.
    private static void BuildTraffic()
    {
        var lanes = new TSLaneInfo[2];
        for (int i = 0; i < lanes.Length; i++)
        {
            var points = new TSPoints[151];
            for (int p = 0; p < points.Length; p++)
            {
                float z = -150f + 2f * p;
                points[p] = new TSPoints { point = new Vector3(20f + 4f * i, 0f, i == 0 ? z : -z), distanceToNextPoint = 2f };
            }
            lanes[i] = new TSLaneInfo { points = points, maxSpeed = 40f, totalDistance = 300f, trafficDensity = 0.5f };
        }
        var traffic = new GameObject("Traffic");
        var manager = traffic.AddComponent<TSMainManager>();
        manager.lanes = lanes;
        traffic.AddComponent<TSTrafficSpawner>().manager = manager;
        traffic.AddComponent<PeopleForCarController>();
        var markers = Child(traffic, "VehicleMarkers").AddComponent<VehicleMarkerController>();
        Set(markers, "m_Marker", Prefab("WheelMarker"));
    }

    // A zombie: the character root, its hit limbs, and the mob's brain, mover and animator shell.
    // Its body's drag brings it to rest soon after a car's blast pushes it, as the Ent's does: the
    // stand-in's ground holds no friction, and a pushed zombie would slide off for good.
    private static GameObject Zombie(string name)
    {
        var zombie = new GameObject(name);
        zombie.AddComponent<Rigidbody>().drag = 10f;
        zombie.AddComponent<Animator>().runtimeAnimatorController = ZombieAnimations();
        zombie.AddComponent<CapsuleCollider>();
        zombie.AddComponent<NavMeshAgent>();
        Body(zombie);
        zombie.AddComponent<CharacterInfo>();
        zombie.AddComponent<LifeControl>();
        Limbs(zombie);
        zombie.AddComponent<CharacterEffectReceiver>();
        Detacher(zombie);
        zombie.AddComponent<McLifeInfo>().lifeform = McLife.Zombie;
        Set(zombie.AddComponent<McLifeMover>(), "speed", 3f);
        zombie.AddComponent<ZombieAnimatorShell>();
        zombie.AddComponent<Pomoika.SpawnKey>();
        return Resources.AsPrefab(zombie);
    }

    // The zombie's animator controller. Its clips are missing art; the placeholder gives the pose
    // the death clips (which the animator shell plays by name) end in: the body face down on the
    // ground, so its limbs no longer stand in the way of shots at those behind it.
    private static RuntimeAnimatorController ZombieAnimations()
    {
        var controller = new RuntimeAnimatorController();
        foreach (var death in new[] { "DeathNormal", "DeathCrowl" })
            controller.AddPose(death, "Hips", new Vector3(0f, 0.15f, 0f), Quaternion.Euler(90f, 0f, 0f));
        return controller;
    }

    // The limbs a hit can tear off: each shown part, its hit limbs and its loose copy (with a body).
    private static void Detacher(GameObject character)
    {
        var detacher = character.AddComponent<LimbDetacher>();
        var t = character.transform;
        Set(detacher, "body", t.Find("Mesh").gameObject);
        Set(detacher, "detachedBody", Loose(character, "Body"));
        Part(detacher, "leftHand", t.Find("Hips/Spine/Chest/LeftHand"));
        Part(detacher, "rightHand", t.Find("Hips/Spine/Chest/RightHand"));
        Part(detacher, "leftLeg", t.Find("Hips/LeftFoot"));
        Part(detacher, "rightLeg", t.Find("Hips/RightFoot"));
        var head = t.Find("Hips/Spine/Chest/Neck/Head");
        Set(detacher, "head", head.gameObject);
        Set(detacher, "HeadLimb", head.GetComponent<CharacterLimb>());
        Set(detacher, "detachedHead", Loose(character, "Head"));
    }

    private static void Part(LimbDetacher detacher, string field, Transform part)
    {
        Set(detacher, field, part.gameObject);
        Set(detacher, field + "Limbs", new[] { part.GetComponent<CharacterLimb>() });
        Set(detacher, "detached" + char.ToUpperInvariant(field[0]) + field.Substring(1), Loose(detacher.gameObject, part.name));
    }

    private static GameObject Loose(GameObject character, string name)
    {
        var loose = Child(character, "Detached" + name);
        loose.AddComponent<Rigidbody>();
        // A limb's copy is the size of the limb (its hit sphere's 0.3 m), not a 1 m box.
        var box = loose.AddComponent<BoxCollider>();
        if (name != "Body") box.size = new Vector3(0.3f, 0.3f, 0.3f);
        loose.SetActive(false);
        return loose;
    }

    // An instance of a [Serializable] type the game keeps private (a scene sets its fields all the same).
    private static object Nested(System.Type owner, string name, params object[] fieldsAndValues)
    {
        var type = owner.GetNestedType(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        object value = System.Activator.CreateInstance(type, true);
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            type.GetField((string)fieldsAndValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(value, fieldsAndValues[i + 1]);
        return value;
    }
}
