using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps its state in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, with its own player data folder and no input.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineLoop.Reset();
        // MasterScript's Random has no seed of its own: each test takes it from the same start.
        var impl = typeof(System.Random).GetField("_impl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        impl.SetValue(MasterScript.rand, impl.GetValue(new System.Random(0)));
        Input.ResetInputAxes();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        // The first frame of the process runs the RuntimeInitializeOnLoadMethod loads; after it,
        // each test loads its own player data.
        EngineLoop.Step();
        StaticData.LoadPlayerData();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        UnitStaticEvents.ResetGlobalEvents();
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>
    /// Loads the game scene that host/ builds, as `dotnet run --project host` does, and runs its
    /// first frame. A new start begins the tutorial, whose cutscene and hints would hold every other
    /// job: only the story's tests keep it (tutorial: true); the others start past it.
    /// </summary>
    protected static void LoadGameScene(bool tutorial = false)
    {
        EngineLoop.Build(GameScene.RegisterPrefabs);
        SceneManager.Register(GameScene.BuildIndex, GameScene.Name, GameScene.Build);
        SceneManager.LoadScene(GameScene.BuildIndex);
        if (!tutorial) GameObject.Find("Story/TutorialMission").SetActive(false);
        EngineLoop.Step();
    }

    /// <summary>
    /// The user skips the tutorial's opening cutscene and presses its first hint once it takes a
    /// press (after 2 s).
    /// </summary>
    protected static void SkipTheTutorialsOpening()
    {
        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene/Button0").gameObject);
        EngineLoop.Run(70);
        Press(GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject);
    }

    /// <summary>
    /// A finger on the screen (pixels), as the HUD's touch areas read it.
    /// </summary>
    protected static void Touch(float x, float y, TouchPhase phase, int finger = 1)
    {
        Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase });
    }

    /// <summary>
    /// The finger on the stick pushed towards the target as the camera sees it, until the player is
    /// there or a door asks to go in.
    /// </summary>
    protected static void WalkTo(Vector3 target)
    {
        var player = PlayerController.I.PlayerTarget.TF;
        var camera = Camera.main.transform;
        var forward = new Vector3(camera.forward.x, 0f, camera.forward.z).normalized;
        var stick = MobileJoystick.I.transform.position;
        Touch(stick.x, stick.y, TouchPhase.Began);
        EngineLoop.Step();
        for (int frame = 0; frame < 600 && GameObject.Find("DialogMessage") == null; frame++)
        {
            var way = new Vector3(target.x - player.position.x, 0f, target.z - player.position.z);
            if (way.magnitude < 0.5f) break;
            way.Normalize();
            Touch(stick.x + 100f * Vector3.Dot(way, camera.right), stick.y + 100f * Vector3.Dot(way, forward), TouchPhase.Moved);
            EngineLoop.Step();
        }
        Touch(stick.x, stick.y, TouchPhase.Ended);
        EngineLoop.Step();
    }

    /// <summary>
    /// The user shoots the Ents about him for the frames given or until `until`: his left thumb holds
    /// the stick to the right, circling the Ent he aims at out of its clods' line (and back, out of
    /// its punch's reach, once within 8 m); his right thumb keeps the aim on the nearest living Ent's
    /// chest (with bossFirst, the boss's while he lives) and fires (Aim). Returns the Ents that died
    /// meanwhile.
    /// </summary>
    protected static int ShootEnts(int frames, Func<bool> until, bool bossFirst = false)
    {
        var stick = MobileJoystick.I.transform.position;
        var player = PlayerController.I.PlayerTarget.TF;
        var alive = new System.Collections.Generic.HashSet<LifeControl>();
        float Rank(LifeControl life) => (life.transform.position - player.position).sqrMagnitude - (bossFirst && life.name.StartsWith("Ent_Big") ? 1e6f : 0f);
        int killed = 0;
        var aim = new Aim();
        aim.Also = new Touch { fingerId = 2, position = new Vector2(stick.x, stick.y), phase = TouchPhase.Began };
        for (int frame = 0; frame < frames && !until(); frame++)
        {
            killed += alive.RemoveWhere(life => life == null || !life.Lived);
            LifeControl nearest = null;
            foreach (var mob in UnityEngine.Object.FindObjectsOfType<McLifeInfo>())
            {
                var life = mob.GetComponent<LifeControl>();
                if (mob.lifeform != McLife.Ent || !life.Lived) continue;
                alive.Add(life);
                if (nearest == null || Rank(life) < Rank(nearest))
                    nearest = life;
            }
            if (nearest != null) aim.Step(nearest.transform.Find("Hips/Spine/Chest"));
            else aim.Lift();
            EngineLoop.Step();
            bool near = nearest != null && (nearest.transform.position - player.position).magnitude < 8f;
            aim.Also = new Touch { fingerId = 2, position = new Vector2(stick.x + 100f, stick.y - (near ? 100f : 0f)), phase = TouchPhase.Moved };
        }
        aim.Also = new Touch { fingerId = 2, position = new Vector2(stick.x + 100f, stick.y), phase = TouchPhase.Ended };
        aim.Lift();
        EngineLoop.Step();
        Input.SetTouches();
        return killed + alive.RemoveWhere(life => life == null || !life.Lived);
    }

    /// <summary>
    /// The weapon of this kind with its ammo, taken into the hand.
    /// </summary>
    protected static GlobalWeapon Take(WeaponsKinds kind, int ammo)
    {
        var weapons = PlayerController.I.ControlWeapon;
        weapons.AddWeaponAmmo(kind, ammo, true);
        weapons.SetCurrentWeapon(kind);
        EngineLoop.Run(20);
        return weapons.CurrentWeapon;
    }

    /// <summary>
    /// The user's right thumb keeps his aim on a body, one frame a call: while the body is off the
    /// view's middle (1.5 degrees, 3 once firing) it turns and tilts the view on the look pad; on it,
    /// it holds the HUD's attack area, which fires, and drags on to keep the aim there (the area
    /// drags at half the pad's rate). Stop lifts it.
    /// </summary>
    protected sealed class Aim
    {
        private Touch m_Thumb = new Touch { fingerId = 1 };
        private bool m_Down, m_Firing;

        // Another finger held meanwhile (the stick's thumb), sent with this one each frame.
        public Touch? Also;

        public void Step(Transform body)
        {
            var attack = UIGamePanel.I.transform.Find("Char/AttackButton/Areas/Button0").position;
            var local = Camera.main.transform.InverseTransformPoint(body.position);
            float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            float pitch = Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg;
            float off = Mathf.Max(Mathf.Abs(yaw), Mathf.Abs(pitch));
            bool fire = off < (m_Firing ? 3f : 1.5f);
            if (m_Down && fire != m_Firing)
            {
                m_Thumb.phase = TouchPhase.Ended;
                m_Down = false;
            }
            else if (!m_Down)
            {
                m_Thumb.position = fire ? new Vector2(attack.x, attack.y) : new Vector2(900f, pitch < 0f ? 600f : 60f);
                m_Thumb.phase = TouchPhase.Began;
                m_Down = true;
                m_Firing = fire;
            }
            else
            {
                float degreesPerPixel = FreeLookCam.I.TurnSpeed * (m_Firing ? 0.5f : 1f) / Screen.width;
                var to = m_Thumb.position + new Vector2(Mathf.Clamp(0.25f * yaw / degreesPerPixel, -100f, 100f), Mathf.Clamp(0.25f * pitch / degreesPerPixel, -100f, 100f));
                m_Down = to.x >= 560f && to.x < Screen.width && to.y >= 0f && to.y < Screen.height;
                if (m_Down) m_Thumb.position = to;
                m_Thumb.phase = m_Down ? TouchPhase.Moved : TouchPhase.Ended;
            }
            Send(m_Down || m_Thumb.phase == TouchPhase.Ended);
            if (m_Thumb.phase == TouchPhase.Ended) m_Thumb.phase = TouchPhase.Canceled;
        }

        // Lifts the thumb, if down, this frame.
        public void Lift()
        {
            bool down = m_Down;
            m_Thumb.phase = TouchPhase.Ended;
            m_Down = false;
            Send(down);
        }

        public void Stop()
        {
            if (m_Down)
            {
                Lift();
                EngineLoop.Step();
            }
            Input.SetTouches();
        }

        private void Send(bool thumb)
        {
            var touches = new System.Collections.Generic.List<Touch>();
            if (Also != null) touches.Add(Also.Value);
            if (thumb) touches.Add(m_Thumb);
            Input.SetTouches(touches.ToArray());
        }
    }

    /// <summary>
    /// A townsman walking the streets (the first found may be a traffic bike's rider, or one with
    /// no body to hit).
    /// </summary>
    protected static LifeControl ATownsmanOnFoot()
    {
        return System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<NPC_HumanAI_Townspeople>(), t => !t.IsCop && t.gameObject.activeInHierarchy
            && !t.GetComponent<CharacterInfo>().GetCarControl.CharInVehicle && t.GetComponentInChildren<Collider>() != null).GetComponent<LifeControl>();
    }

    /// <summary>
    /// A press on the reward window's take button.
    /// </summary>
    protected static void TakeTheReward()
    {
        var window = SerializedFields.Get<RewardWindowUI>(RewardWindowController.I, "m_UI");
        Press(window.GetComponentInChildren<UIPointerDownUpElements>().transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// A finger (pointer id) going down on or lifting from a car control button (0 gas, 1 back,
    /// 2 left, 3 right) where the HUD shows it.
    /// </summary>
    protected static void CarButton(int pointer, int button, bool down)
    {
        var buttons = UIGamePanel.I.ButtonsCarControl;
        var elements = SerializedFields.Get<UIPointerDownUpElements.Element[]>(buttons, "m_Elements");
        var data = new PointerEventData(EventSystem.current) { pointerId = pointer, position = elements[button].Trigger.transform.position };
        if (down) ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerUpHandler);
    }

    /// <summary>
    /// A tap on the HUD's car button: in or out of the car at hand.
    /// </summary>
    protected static void PressCarButton()
    {
        Press(UIGamePanel.I.ButtonCar.transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// The player's car steered for a frame by the HUD's car buttons as a user steers it: the gas
    /// held up to 20 km/h, left or right while the target is off to that side. Returns the distance
    /// left.
    /// </summary>
    protected static float Steer(Vector3 target)
    {
        var car = PlayerController.I.VehicleControl.GetVehicle();
        var way = new Vector3(target.x - car.transform.position.x, 0f, target.z - car.transform.position.z);
        float side = Vector3.Cross(car.transform.forward, way.normalized).y;
        CarButton(1, 0, car.GetComponent<GroundVehicle>().linkToController.GetOutput().speed < 20f);
        CarButton(2, 2, side < -0.05f);
        CarButton(3, 3, side > 0.05f);
        return way.magnitude;
    }

    /// <summary>
    /// The player's car driven by the HUD's car buttons until it is there or gone, or the buttons are
    /// hidden (a cutscene).
    /// </summary>
    protected static void DriveTo(Vector3 target)
    {
        for (int frame = 0; frame < 600 && PlayerController.I.VehicleControl.GetVehicle() != null && UIGamePanel.I.ButtonsCarControl.isActiveAndEnabled && Steer(target) >= 1f; frame++)
            EngineLoop.Step();
        CarButton(1, 0, false);
        CarButton(2, 2, false);
        CarButton(3, 3, false);
        EngineLoop.Run(3);
    }

    /// <summary>
    /// The user waits for the death dialog (4 s) and presses its restart.
    /// </summary>
    protected static void RestartFromTheDeathDialog()
    {
        EngineLoop.Run(30 * 4);
        var dialog = SerializedFields.Get<UserMessages.UIUserDialogMessage>(UnityEngine.Object.FindObjectOfType<ManagerUserMessages>(), "m_UIUserDialogMessagePanel");
        Press(SerializedFields.Get<UIPointerDownUpElements>(dialog, "Buttons").transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// A tap on a UI object: pointer down, up and click at its centre, each to the nearest handler
    /// of the object and its parents, as the event system sends them.
    /// </summary>
    protected static void Press(GameObject target)
    {
        var data = new PointerEventData(EventSystem.current) { position = target.transform.position };
        Send(target, data, ExecuteEvents.pointerDownHandler);
        Send(target, data, ExecuteEvents.pointerUpHandler);
        Send(target, data, ExecuteEvents.pointerClickHandler);
    }

    private static void Send<T>(GameObject target, PointerEventData data, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        for (var t = target.transform; t != null && !ExecuteEvents.Execute(t.gameObject, data, handler); t = t.parent) { }
    }

    /// <summary>
    /// The FreeLookCam rig: a root holding a "Pivot" holding a "Camera". Call inside EngineLoop.Build.
    /// </summary>
    protected static FreeLookCam BuildCameraRig()
    {
        var rig = new GameObject("CameraRig");
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(rig.transform, false);
        var cam = new GameObject("Camera");
        cam.transform.SetParent(pivot.transform, false);
        cam.AddComponent<Camera>();
        return rig.AddComponent<FreeLookCam>();
    }
}
