// The start: the scene's managers, which the game reaches through their singletons: effects,
// projectiles, audio, sprites and weapon animations, cameras, target info, weapon choice and the
// sniper scope, shot events, mob drops, and the maps.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    private static void BuildManagers(FreeLookCam cameraRig, UITargetInfo targetInfo)
    {
        var managers = new GameObject("Managers");

        var hits = Child(managers, "BulletHitPool").AddComponent<BulletHitPoolController>();
        Set(hits, "m_Prefabs", Effects("HitEffect", (int)ProjectileHitEffect.Blood + 1));
        var explosions = Child(managers, "Explosions").AddComponent<McEffectCtrl>();
        Set(explosions, "m_Explosions", Effects("Explosion", System.Enum.GetValues(typeof(McEffectCtrl.ExplosionType)).Length));
        Child(managers, "DeferredRelease").AddComponent<DeferredReleaseObjects>();

        var projectiles = Child(managers, "Projectiles").AddComponent<ManagerProjectile>();
        var bullet = Prefab("Bullet", typeof(Projectile));
        Set(bullet.GetComponent<Projectile>(), "m_HitMask", (LayerMask)(Physics.DefaultRaycastLayers & ~(1 << BodyLayer | 1 << PlayerBodyLayer)));
        // The grenade's body's drag brings it to rest on the ground within its fuse.
        var grenade = Prefab("Grenade", typeof(Rigidbody), typeof(SphereCollider), typeof(Grenade));
        grenade.GetComponent<Rigidbody>().drag = 1f;
        Set(projectiles, "m_Prefabs", new[] { bullet, grenade });

        var audio = Child(managers, "Audio");
        audio.AddComponent<AudioController>();
        audio.AddComponent<AudioSettings>();
        Child(managers, "Music").AddComponent<MusicController>();
        Child(managers, "VehicleCrash").AddComponent<VehicleCrashPlayer>();
        // The talk voices (clips under simsTalk/<name>/v<variant>/AU_<words>), their lengths read
        // as the editor bakes them.
        var grandma = new SimsTalkController.SimsTalkClips { NameInPath = "Grandma", Type = SimsTalkType.Grandma, Variables = 1 };
        grandma.GetLength();
        Set(Child(managers, "SimsTalk").AddComponent<SimsTalkController>(), "m_SimsTalkClips", new[] { grandma });

        var sprites = Child(managers, "SpriteData").AddComponent<SpriteData>();
        var subtypes = (WeaponsSubTypes[])System.Enum.GetValues(typeof(WeaponsSubTypes));
        var weaponSprites = new SpriteData.AdditionalWeaponsSprites[subtypes.Length];
        var animations = new CharacterWeaponAnimations[subtypes.Length];
        for (int i = 0; i < subtypes.Length; i++)
        {
            weaponSprites[i] = new SpriteData.AdditionalWeaponsSprites { type = subtypes[i] };
            animations[i] = new CharacterWeaponAnimations { SubType = subtypes[i] };
        }
        Set(sprites, "m_WeaponsSprites", weaponSprites);
        Child(managers, "CharacterWeaponData").AddComponent<CharacterWeaponData>().Animations = animations;

        Child(managers, "CameraSwitcher").AddComponent<CameraSwitcher>().MainCamera = cameraRig;
        Set(Child(managers, "TargetInfo").AddComponent<ControllerTargetInfo>(), "UI", targetInfo);
        Child(managers, "EnterToBuilding").AddComponent<ControllerEnterToBuilding>();
    }

    // Effect prefabs (a particle system each), one per index.
    private static GameObject[] Effects(string name, int count)
    {
        var prefabs = new GameObject[count];
        for (int i = 0; i < count; i++) prefabs[i] = Prefab(name + i, typeof(ParticleSystem));
        return prefabs;
    }

    // A prefab that the scene references (a scene's prefab fields point at assets).
    private static GameObject Prefab(string name, params System.Type[] components)
    {
        return Resources.AsPrefab(new GameObject(name, components));
    }

    // Weapon choice (the pause menu's weapon panel, one button per weapon family), the sniper
    // scope with its own camera, the shot events pedestrians hear, and mob drops.
    private static void BuildWeapons(FreeLookCam cameraRig, UIGamePanel hud, UIPausePanel pause)
    {
        var weapons = new GameObject("Weapons");
        var panel = UiChild<UIPanelChooseWeaponInPause>(pause.gameObject, "ChooseWeapon");
        foreach (WeaponsSubTypes type in System.Enum.GetValues(typeof(WeaponsSubTypes)))
        {
            var button = UiChild<UIButtonChooseWeapon>(panel.gameObject, "Weapon" + type);
            button.TypeButton = type;
            Wire(button).Images = new[] { UiChild<Image>(button.gameObject, "Icon") };
        }
        Set(Child(weapons, "ChooseWeapon").AddComponent<ChooseWeaponController>(), "UIPanelInPause", panel);

        var sniper = Child(weapons, "SniperRifle").AddComponent<SniperRifleControl>();
        sniper.MainCamera = cameraRig.GetComponentInChildren<Camera>();
        sniper.FirstCamera = Child(cameraRig.gameObject, "SniperCamera").AddComponent<Camera>();
        sniper.FirstCamera.enabled = false;
        sniper.LookCam = cameraRig;
        sniper.SniperRifleUI = hud.UISniperRiflePanel;

        Child(weapons, "Shoots").AddComponent<ShootsController>();
        Child(weapons, "Mobs").AddComponent<McController>();
    }

    // The minimap in the HUD and the big map in the pause menu, each drawn by a top-down camera,
    // and the icons of mapped objects on both.
    private static void BuildMaps(UIGamePanel hud, UIPausePanel pause)
    {
        var maps = new GameObject("Maps");
        var miniCamera = MapCamera(maps, "MiniMapCamera", 60f);
        miniCamera.gameObject.AddComponent<MiniMapCameraFollow>();
        var mapCamera = MapCamera(maps, "MapCamera", 300f);

        var bigMap = Child(maps, "BigMap").AddComponent<GameMaps.NewMapController>();
        Set(bigMap, "m_Panel", pause.GetComponentInChildren<TabButton>(true).Panel);
        Set(bigMap, "m_MapCamera", mapCamera);
        var miniMap = Child(maps, "MiniMap").AddComponent<NewMiniMapController>();
        Set(miniMap, "m_Panel", hud.MiniMap);
        Set(miniMap, "m_MiniMapCamera", miniCamera);

        var icons = Child(maps, "MapObjects").AddComponent<GameMaps.MapObjectController>();
        Set(icons, "m_UI", Wire(UiChild<UIMiniMap>(hud.MiniMap, "Icons")));
        icons.MiniMapCamera = miniCamera;
        icons.mapIconsRoot = Child(maps, "MapIcons").transform;
        icons.playerMapArrow = Child(maps, "PlayerMapArrow").transform;

        var control = maps.AddComponent<MapsControl>();
        control.BigMap = bigMap;
        control.MiniMap = miniMap;
        control.MapObjects = icons;
    }

    private static Camera MapCamera(GameObject parent, string name, float height)
    {
        var camera = Child(parent, name).AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = height / 2f;
        camera.transform.position = new Vector3(0f, height, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        return camera;
    }
}
