// The start: the monsters of the streets and their spawners (zombies, creepers, gold zombies, the
// city spawner round the camera and its smash-zombie placeholders), the Ent boss, the pickups that
// units drop (money, gems, weapon ammo and the weapon models they show) and the bonuses in the
// streets (health, armour, anti-police).
using BonusPickup;
using PrilaVan;
using UnityEngine;

public static partial class GameScene
{
    // Prefab/<name> and Weapons/Models/<kind>: what DropObjectInfo drops and WeaponCash shows.
    private static void RegisterPickups()
    {
        Resources.Register("Prefab/" + PrefabsData.MoneyCash, Pickup<MoneyCash>(PrefabsData.MoneyCash, 10));
        Resources.Register("Prefab/" + PrefabsData.GemsCash, Pickup<GemsCash>(PrefabsData.GemsCash, 1));
        var weapon = Pickup<WeaponCash>(PrefabsData.WeaponCash, 10);
        Child(weapon, "Model");
        Resources.Register("Prefab/" + PrefabsData.WeaponCash, weapon);
    }

    // A pickup: a trigger round it and the drop that pays its Count.
    private static GameObject Pickup<T>(string name, int count) where T : DropObject
    {
        var pickup = new GameObject(name);
        var trigger = pickup.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        pickup.AddComponent<T>().Count = count;
        return pickup;
    }

    // The daily missions' spawn points are cleared (ProcessingObjectsOnMission) of all that stands
    // there but what is on layer 12 (which holds the point) or 27 (left as it is). An Ent stays
    // where it comes while it can throw: its colliders are on 27, so neither a living Ent nor a
    // dead one is put away, and a dead one holds no point. The layer doesn't touch itself (the Ent's
    // clod flies off through its limbs).
    private const int EntLayer = 27;

    private static void BuildMonsters()
    {
        Physics.IgnoreLayerCollision(EntLayer, EntLayer);
        var zombie = Monster("Zombie", McLife.Zombie);
        var creeper = Monster("Creeper", McLife.Creeper);
        var gold = Monster("ZombieGold", McLife.Zombie);
        // The street keeps up to 8 monsters alive: a creeper, 3 zombies and a gold zombie, in turn.
        // It is the east street, past the road, away from the tutorial's and the missions' places:
        // they come once the player has walked into it.
        var street = MonsterSpawner("ZombieSpawner", new Vector3(50f, 0f, 0f), false,
            new[] { "Creeper", "Zombie", "ZombieGold" }, new[] { creeper, zombie, gold }, new[] { 1, 3, 1 }, new[] { 30f, 40f, 80f });
        Set(street.GetComponent<ZombieSpawner.ZombieMainSpawner>(), "MaxZombieCount", 8);
        Set(street.AddComponent<ZombieSpawner.ZombieBoxSpawnerTrigger>(), "m_Zone", Zone(street, "Street", Vector3.zero, new Vector3(40f, 4f, 200f)));
        BuildCitySpawner(zombie);
        BuildBonuses();
    }

    // A mob prefab of a kind: the zombie's body, the drop it leaves when it dies and the renderers
    // gold monsters recolour.
    public static GameObject Monster(string name, McLife kind)
    {
        var monster = Zombie(name);
        monster.GetComponent<McLifeInfo>().lifeform = kind;
        monster.AddComponent<McStaticUnit>().lifeform = kind;
        monster.AddComponent<RenderersContainer>().Renderers = monster.GetComponentsInChildren<Renderer>(true);
        return monster;
    }

    // A monster spawner: a main spawner that picks one of its box spawners, whose factory makes the
    // monster of a key, the keys spawned in turn each its count of times with its health. With gold,
    // GoldMonstersSpawner turns what it spawns gold while gold is on when the spawner wakes (a
    // mission's spawner: off otherwise).
    public static GameObject MonsterSpawner(string name, Vector3 position, bool gold, string[] keys, GameObject[] prefabs, int[] counts, float[] health)
    {
        var spawner = new GameObject(name);
        spawner.transform.position = position;
        var factory = spawner.AddComponent(typeof(ZombieSpawner.ZombieMainSpawner).Assembly.GetType("ZombieSpawner.SpawnerFactory"));
        var groups = new ZombieSpawner.PrefabGroup[keys.Length];
        var spawnInfo = System.Array.CreateInstance(typeof(ZombieSpawner.ZombieMainSpawner).GetNestedType("SpawnInfo", System.Reflection.BindingFlags.NonPublic), keys.Length);
        for (int i = 0; i < keys.Length; i++)
        {
            groups[i] = new ZombieSpawner.PrefabGroup { Key = keys[i], Object = prefabs[i] };
            var hp = Nested(typeof(ZombieSpawner.ZombieMainSpawner), "HpInfo", "curHP", health[i], "maxHp", health[i]);
            spawnInfo.SetValue(Nested(typeof(ZombieSpawner.ZombieMainSpawner), "SpawnInfo", "key", keys[i], "hp", hp, "iterCount", counts[i]), i);
        }
        Set(factory, "m_Prefabs", groups);
        var box = Child(spawner, "Box").AddComponent<ZombieSpawner.ZombieBoxSpawner>();
        Set(box, "m_Size", new Vector2(10f, 10f));
        var main = spawner.AddComponent<ZombieSpawner.ZombieMainSpawner>();
        Set(main, "m_Spawners", new[] { box });
        Set(main, "m_TimerBetweenSpawn", 3f);
        Set(main, "useFixedCount", false);
        Set(main, "m_useIterCount", true);
        Set(main, "m_spawnInfo", spawnInfo);
        if (gold)
            spawner.AddComponent<GoldMonstersSpawner>();
        return spawner;
    }

    // The city spawner puts monsters on the ground round the camera once a mission starts it: on
    // foot, or round a car for the smash-zombies mission, whose placeholders put a zombie (big,
    // with a barrel, or gold) in their place.
    private static void BuildCitySpawner(GameObject zombie)
    {
        var big = Monster("ZombieBig", McLife.Zombie);
        big.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        var barrel = Monster("ZombieBarrel", McLife.Zombie);
        var held = Child(barrel, "Barrel").AddComponent<SpawnerForWaypoint>();
        Set(held, "m_Prefab", Prefab("Barrel", typeof(Rigidbody), typeof(BoxCollider), typeof(LifeControl)));
        Set(barrel.AddComponent<ZombieBarrelController>(), "barrelSpawner", held);
        var city = new GameObject("GlobalCitySpawner").AddComponent<GlobalCitySpawner>();
        Set(city, "references", new[]
        {
            CityRef("Zombie", zombie),
            CityRef("OverridedZombieForSmashing", Smash("OverridedZombieForSmashing", zombie, false)),
            CityRef("OverridedZombieBigForSmashing", Smash("OverridedZombieBigForSmashing", big, false)),
            CityRef("OverridedZombieBarrelForSmashing", Smash("OverridedZombieBarrelForSmashing", barrel, false)),
            CityRef("OverridedZombieGoldForSmashing", Smash("OverridedZombieGoldForSmashing", zombie, true)),
        });
        Set(city, "spawnSettings", new[]
        {
            Nested(typeof(GlobalCitySpawner), "SpawnSettings", "settingsName", "ForWalking"),
            Nested(typeof(GlobalCitySpawner), "SpawnSettings", "settingsName", "ForDriving", "spawnDelay", 0.5f, "oneSpawnCount", 5,
                "minDistance", 40f, "maxDistance", 80f, "spawnConeAngle", 60f, "maxSpawnedCount", 40),
        });
        Set(city, "groundLayer", (LayerMask)(1 << GroundLayer));
    }

    private static object CityRef(string name, GameObject reference)
    {
        return Nested(typeof(GlobalCitySpawner), "NameAndRef", "name", name, "reference", reference);
    }

    // A placeholder that puts its monster in its place, set up to be smashed by a car.
    private static GameObject Smash(string name, GameObject monster, bool gold)
    {
        var placeholder = new GameObject(name).AddComponent<OverrideMonsterHierarchy>();
        Set(placeholder, "reference", monster);
        placeholder.isGoldMonster = gold;
        return Resources.AsPrefab(placeholder.gameObject);
    }

    // The bonuses: points along the sidewalks where health, armour and anti-police pickups lie, each
    // point taken from the start.
    private static void BuildBonuses()
    {
        var bonuses = new GameObject("BonusSpawner");
        var spawner = bonuses.AddComponent<BonusSpawner>();
        var points = new Vector3[8];
        for (int i = 0; i < points.Length; i++)
            points[i] = new Vector3(i % 2 == 0 ? -35f : 35f, 0f, -60f + 20f * (i / 2));
        Set(spawner, "spawnpoints", points);
        Set(spawner, "basePickups", points.Length);
        Set(spawner, "prefabPickups", new[] { Bonus("BonusHealth", PickupType.Health), Bonus("BonusArmor", PickupType.Armor), Bonus("BonusAntipolice", PickupType.Antipolice) });
    }

    private static GameObject Bonus(string name, PickupType type)
    {
        var bonus = new GameObject(name);
        bonus.AddComponent<SphereCollider>().isTrigger = true;
        Set(bonus.AddComponent<BonusPickup.BonusPickup>(), "type", type);
        return Resources.AsPrefab(bonus);
    }

    // The Ent boss (the Ents missions spawn it as "Ent_Usual" and "Ent_Big"): its brain with the
    // eyes it looks from and the point it throws from, the punch (an ExplosionDamage child it
    // switches on), the clod it takes in its hands and throws, and the spikes it raises from the
    // ground in rage. Its body's drag brings it to rest soon after a shot pushes it (a pistol's
    // hit, under a metre).
    public static GameObject EntBoss(string name)
    {
        var ent = new GameObject(name);
        ent.AddComponent<Rigidbody>().drag = 10f;
        ent.AddComponent<Animator>();
        var body = ent.AddComponent<CapsuleCollider>();
        body.radius = 1f;
        body.height = 5f;
        body.center = new Vector3(0f, 2.5f, 0f);
        ent.AddComponent<UnityEngine.AI.NavMeshAgent>();
        ent.AddComponent<CharacterInfo>();
        ent.AddComponent<LifeControl>();
        Limbs(ent);
        // What takes the damage of the shots that strike it.
        ent.AddComponent<CharacterEffectReceiver>();
        ent.AddComponent<McLifeInfo>().lifeform = McLife.Ent;
        ent.AddComponent<RenderersContainer>().Renderers = ent.GetComponentsInChildren<Renderer>(true);
        var brain = ent.AddComponent<MonsterEntBossBrain>();
        Set(brain, "eyesPointTR", Point(ent, "Eyes", new Vector3(0f, 4f, 1.2f)));
        Set(brain, "clodPointTR", Point(ent, "ClodPoint", new Vector3(0f, 3f, 1.5f)));
        // Only the boss rages, raising spikes at half health; the others keep the brain's default.
        Set(brain, "m_UseRageState", name == "Ent_Big");

        var punch = Point(ent, "Punch", new Vector3(0f, 1f, 3.5f)).gameObject;
        var blow = punch.AddComponent<ExplosionDamage>();
        blow.Damage = 20f;
        blow.CastData.Radius = 2f;
        punch.SetActive(false);
        Set(ent.AddComponent<MonsterEntBossPunchAttack>(), "punchAttack", punch);

        var clod = Child(ent, "Clod");
        clod.AddComponent<Rigidbody>().isKinematic = true;
        clod.AddComponent<SphereCollider>();
        var clodController = clod.AddComponent<MonsterEntBossClodController>();
        Set(clodController, "papa", ent.transform);
        clod.SetActive(false);
        var shoot = ent.AddComponent<MonsterEntBossShootAttack>();
        Set(shoot, "clodController", clodController);
        var chest = ent.transform.Find("Hips/Spine/Chest");
        Set(shoot, "handsForClod", new[] { chest.Find("LeftHand"), chest.Find("RightHand") });

        var spike = new GameObject("EntSpike");
        var spikeBlow = spike.AddComponent<ExplosionDamage>();
        spikeBlow.Damage = 30f;
        spikeBlow.CastData.Radius = 1.5f;
        spikeBlow.enabled = false;
        var spikeController = spike.AddComponent<MonsterEntBossSpikeController>();
        Set(spikeController, "dirtParticles", Child(spike, "Dirt").AddComponent<ParticleSystem>());
        Set(spikeController, "spikesModels", new[] { Child(spike, "Spike") });
        var spikes = ent.AddComponent<MonsterEntBossSpikesAttack>();
        Set(spikes, "spikePrefab", Resources.AsPrefab(spike));
        Set(spikes, "layer", (LayerMask)(1 << GroundLayer));
        foreach (var collider in ent.GetComponentsInChildren<Collider>(true))
            collider.gameObject.layer = EntLayer;
        return Resources.AsPrefab(ent);
    }

    private static Transform Point(GameObject parent, string name, Vector3 localPosition)
    {
        var point = Child(parent, name).transform;
        point.localPosition = localPosition;
        return point;
    }
}
