// The start: builds in code the objects that the game's main scene holds, with the game's own
// start classes, and sets their serialized references as loading the scene would.
using UnityEngine;

public static partial class GameScene
{
    public const int BuildIndex = 2;
    public const string Name = "Game";

    public static void Build()
    {
        var game = new GameObject("GameController");
        game.AddComponent<GameController>();
        game.AddComponent<SaveDataController>();

        var cameraRig = BuildCameras();
        BuildPlayer();
        // Started after the PlayerController, whose Start hands on the player's LifeControl that a kit restores.
        game.AddComponent<PackagesControl>();
        var canvas = BuildCanvas(out var hud, out var pause);
        BuildManagers(cameraRig, hud.UITargetInfo);
        BuildMissions(canvas, hud, pause);
        BuildSettings(pause);
        BuildShops(pause);
        BuildStory();
        BuildWeapons(cameraRig, hud, pause);
        BuildControls(hud, pause, cameraRig);
        BuildMaps(hud, pause);
        BuildGround();
        BuildLanes();
        BuildWalkers();
        BuildPolice(hud.InfoBars);
        BuildTraffic();
        BuildVehicles();
        BuildMonsters();
        BuildMessagesAndSound(canvas, pause);
        BuildDaily(canvas.gameObject);
    }

    // The FreeLookCam rig (rig, pivot, main camera) that follows the player.
    private static FreeLookCam BuildCameras()
    {
        var rig = new GameObject("FreeLookCameraRig");
        var pivot = Child(rig, "Pivot");
        pivot.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        // The pivot's rest tilt, 15° down, as FreeLookCam puts it back (pivotRot): the tilt a drag starts from.
        pivot.transform.localRotation = Quaternion.Euler(15f, 0f, 0f);
        var camera = Child(pivot, "Main Camera");
        // Behind and above the player, looking nearly level past its head (the pivot tilts 15° down).
        camera.transform.localPosition = new Vector3(0f, 0f, -3f);
        camera.transform.localRotation = Quaternion.Euler(-12f, 0f, 0f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        var look = rig.AddComponent<FreeLookCam>();
        // The rig catches up with a look drag within a fraction of a second.
        Set(look, "m_TurnSmoothing", 10f);
        // A look drag tilts the pivot too, from 45° down (the view's line 33° down: a zombie at the
        // player's feet) to 20° up (the camera still above the ground).
        Set(look, "UseX", true);
        Set(look, "m_TiltMin", 45f);
        Set(look, "m_TiltMax", 20f);
        return look;
    }

    // ---- helpers ----

    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject UiChild(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static T UiChild<T>(GameObject parent, string name) where T : Component
    {
        return UiChild(parent, name).AddComponent<T>();
    }

    private static void Set(object target, string field, object value)
    {
        SerializedFields.Set(target, field, value);
    }
}
