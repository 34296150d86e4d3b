// The start: the prefabs that the game loads from Resources, registered under their paths as the
// game's Resources folder would hold them (stand-in only). Built once, before the first scene, so
// they stay assets that never wake.
using UnityEngine;

public static partial class GameScene
{
    public static void RegisterPrefabs()
    {
        // Weapons/Game/<kind>: what a character holds for each WeaponsKinds value.
        Resources.Register("Weapons/Game/" + (int)WeaponsKinds.Fists, new GameObject("Fists", typeof(PropertiesWeaponFists)));
        Gun<PropertiesWeapon, ViewGun>(WeaponsKinds.G_17);
        Gun<PropertiesWeapon, ViewGun>(WeaponsKinds.ShotShower);
        Gun<PropertiesWeapon, ViewGun>(WeaponsKinds.M_2004);
        Gun<PropertiesWeapon, ViewGun>(WeaponsKinds.Stack_1798);
        Gun<PropertiesWeaponMinigun, ViewMinigun>(WeaponsKinds.M134);
        Gun<PropertiesGrenade, ViewGun>(WeaponsKinds.Grenade);

        // Vehicles/Cars/Game/<kind>: the drivable cars (traffic takes those its TrafficInfo marks).
        foreach (CarsKinds kind in System.Enum.GetValues(typeof(CarsKinds)))
            Resources.Register("Vehicles/Cars/Game/" + (int)kind, Car(kind));
        RegisterVehiclePrefabs();

        // The vehicles' effects (VehiclesMiscStaticData.Get): wheel slip, engine fire and smoke,
        // explosion, sparks.
        foreach (var effect in new[] { "Vehicles/Cars/VisualEffects/WheelSlipAsphalt", "Vehicles/Cars/VisualEffects/CarEngineFire",
            "Vehicles/Cars/VisualEffects/CarEngineSmoke", "Game/VisualEffects/Explosion", "Game/VisualEffects/Sparks" })
            Resources.Register(effect, new GameObject(effect.Substring(effect.LastIndexOf('/') + 1), typeof(ParticleSystem)));

        // Map/IconMap and Map/IconMiniMap: the icon of a mapped object on the big map and the minimap.
        var mapIcon = new GameObject("IconMap").AddComponent<GameMaps.MapIcon>();
        Set(mapIcon, "GO", mapIcon.gameObject);
        mapIcon.Trans = mapIcon.transform;
        mapIcon.Icon = Child(mapIcon.gameObject, "Icon").AddComponent<SpriteRenderer>();
        mapIcon.AnimControl = mapIcon.gameObject.AddComponent<SpriteAnimations>();
        Resources.Register("Map/IconMap", mapIcon.gameObject);
        var miniIcon = new GameObject("IconMiniMap", typeof(RectTransform)).AddComponent<GameMaps.MiniMapIcon>();
        Set(miniIcon, "GO", miniIcon.gameObject);
        Set(miniIcon, "Trans", miniIcon.transform);
        miniIcon.Icon = miniIcon.gameObject.AddComponent<UnityEngine.UI.Image>();
        miniIcon.AnimControl = miniIcon.gameObject.AddComponent<AnimationsInCanvas>();
        Resources.Register("Map/IconMiniMap", miniIcon.gameObject);

        RegisterShopModels();
        RegisterPickups();

        // UI/LoadingPanel: the progress panel GameController.RESTART shows while the scene reloads.
        RegisterDailyPrefabs();
        Resources.Register("UI/LoadingPanel", Wire(new GameObject("LoadingPanel", typeof(RectTransform)).AddComponent<UIPanelLoading>()).gameObject);
        RegisterMessagePrefabs();
    }

    // A police car: a car with the flashing light and siren, shown on the maps while it flashes.
    private static GameObject PoliceCar()
    {
        var car = Car(CarsKinds.PoliceX);
        car.name = "PoliceCar";
        var details = car.GetComponent<CarDetails>();
        details.Police = true;
        var light = Child(car, "Flasher");
        var map = car.AddComponent<GameMaps.MappedObject>();
        map.StaticPos = false;
        map.StaticRot = false;
        map.Sprite = new Sprite();
        details.PoliceFlasher = new Flasher
        {
            Mesh = light.AddComponent<MeshRenderer>(),
            Default = new Material(),
            Active = new Material(),
            Source = light.AddComponent<AudioSource>(),
            MapObj = map,
        };
        return Resources.AsPrefab(car);
    }

    // A car as the game drives it: body and collider, seats and doors, life, the traffic AI with
    // its navigation and player sensor, and the car controller.
    private static GameObject Car(CarsKinds kind)
    {
        var car = Vehicle<CarInfo, CarDetails, GtaStyleCarController>("Car_" + kind, 1000f, new Vector3(2f, 1.5f, 4.5f), 4);
        car.GetComponent<CarInfo>().Kind = kind;
        return car;
    }

    // A ground vehicle: body (mass in kg) and collider, its info, seats and doors (a door each
    // side of each row), life, the traffic AI with its navigation and player sensor, its
    // controller, and the flipper that sets it back on its wheels.
    private static GameObject Vehicle<TInfo, TDetails, TController>(string name, float mass, Vector3 size, int seats)
        where TInfo : GroundVehicle where TDetails : GroundVehDetails where TController : Component
    {
        var car = new GameObject(name);
        car.AddComponent<Rigidbody>().mass = mass;
        var body = car.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, size.y / 2f, 0f);
        body.size = size;
        car.AddComponent<TInfo>();
        var model = Child(car, "Model");
        model.AddComponent<MeshFilter>();
        var doors = Child(car, "Doors");
        var details = car.AddComponent<TDetails>();
        details.Seats = seats;
        details.ModelRenderer = model.AddComponent<MeshRenderer>();
        details.RootDoors = doors.transform;
        details.Doors = new Transform[details.Seats];
        for (int i = 0; i < details.Doors.Length; i++)
        {
            details.Doors[i] = Child(doors, "Door" + i).transform;
            details.Doors[i].localPosition = new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0f, i < 2 ? 0.5f : -0.7f);
        }
        var life = car.AddComponent<VehicleLifeControl>();
        Set(life, "VisualEngineEffect", Child(car, "EngineEffect").transform);
        var ai = car.AddComponent<TSTrafficAI>();
        // The player sensor covers the road just ahead of the car.
        var sensor = Child(car, "PlayerSensor").AddComponent<BoxCollider>();
        sensor.isTrigger = true;
        sensor.center = new Vector3(0f, size.y / 2f, size.z / 2f + 1.25f);
        sensor.size = new Vector3(size.x, size.y, 2.5f);
        ai.playerSensor = sensor;
        car.AddComponent<TSNavigation>();
        car.AddComponent<TController>();
        car.AddComponent<VehicleEffectReceiver>();
        Fliper(car);
        return car;
    }

    // A gun: its view (muzzle, shot effects and sounds) and its weapon logic.
    private static void Gun<TWeapon, TView>(WeaponsKinds kind) where TWeapon : Component where TView : ViewGun
    {
        var gun = new GameObject(kind.ToString());
        var view = gun.AddComponent<TView>();
        Set(view, "m_Muzzle", Child(gun, "Muzzle"));
        if (view is ViewMinigun) Set(view, "m_Barrels", Child(gun, "Barrels").transform);
        gun.AddComponent<TWeapon>();
        Resources.Register("Weapons/Game/" + (int)kind, gun);
    }
}
