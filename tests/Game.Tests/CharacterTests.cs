using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : GameTest
{
    private CharacterInfo info;

    // The player's character, the on-screen stick, the look pad and the camera rig, as the game
    // scene holds them. The stick's ring is 200×200 at (200,200); the pad covers (750..1250, 10..710).
    private void BuildPlayer()
    {
        EngineLoop.Build(() =>
        {
            var pad = new GameObject("TouchPad").AddComponent<TouchPad>();
            var area = new GameObject("Area", typeof(RectTransform)).GetComponent<RectTransform>();
            area.sizeDelta = new Vector2(500, 700);
            area.position = new Vector3(1000, 360, 0);
            SerializedFields.Set(pad, "TouchAreas", new[] { area });

            var stickGo = new GameObject("Joystick");
            var scaler = stickGo.AddComponent<CanvasScaler>();
            // The ring and the knob rest at the centre of their holder, where EndTouch puts them back.
            var holder = new GameObject("Stick", typeof(RectTransform)).transform;
            holder.position = new Vector3(200, 200, 0);
            var outer = UiRect(holder, "Outer", 200);
            var inner = UiRect(holder, "Inner", 50);
            var stick = stickGo.AddComponent<MobileJoystick>();
            SerializedFields.Set(stick, "CurrentCanvas", scaler);
            SerializedFields.Set(stick, "RectOuterStick", outer);
            SerializedFields.Set(stick, "rectInnerStick", inner);
            SerializedFields.Set(stick, "TouchArea", outer);
            SerializedFields.Set(stick, "TJ", MobileJoystick.TypeJoystick.Static);

            var rig = new GameObject("CameraRig");
            var pivot = new GameObject("Pivot");
            pivot.transform.SetParent(rig.transform, false);
            var cam = new GameObject("Camera");
            cam.transform.SetParent(pivot.transform, false);
            cam.AddComponent<Camera>();
            var look = rig.AddComponent<FreeLookCam>();
            SerializedFields.Set(look, "Smooth", false);

            var player = new GameObject("Player");
            player.AddComponent<Rigidbody>();
            player.AddComponent<Animator>();
            player.AddComponent<NavMeshAgent>();
            player.AddComponent<CapsuleCollider>();
            info = player.AddComponent<CharacterInfo>();
            var tpc = player.AddComponent<ThirdPersonCharacter>();
            player.AddComponent<ImprovedAICharacterControl>();
            player.AddComponent<LifeControl>();
            player.AddComponent<VisualGetInCar>();
            player.AddComponent<Player>();
            tpc.Parameters.UseMoveSpeed = true;
            tpc.Parameters.MoveSpeed = 3f;

            var pc = new GameObject("PlayerController").AddComponent<PlayerController>();
            SerializedFields.Set(pc, "PlayerTarget", info);
        });
        EngineLoop.Step();
    }

    private static RectTransform UiRect(Transform parent, string name, float size)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Image>();
        var rect = go.GetComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.sizeDelta = new Vector2(size, size);
        return rect;
    }

    private static void Touch(float x, float y, TouchPhase phase)
    {
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(x, y), phase = phase });
    }

    [Fact]
    public void TheJoystickMovesThePlayerAlongTheCameraYaw()
    {
        BuildPlayer();
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 300, TouchPhase.Moved);
        EngineLoop.Run(2);

        // 100 px of a 170 px ring (106 canvas units × 1280/800) is 0.59 of full speed 3.
        Assert.Equal(0f, info.RB.velocity.x, 2);
        Assert.Equal(1.77f, info.RB.velocity.z, 2);
        Assert.Equal(0.59f, info.Anim.GetFloat("Z"), 2);

        Input.SetTouches();
        EngineLoop.Run(2);
        Assert.Equal(0f, info.RB.velocity.z, 3);
        Assert.Equal(0f, info.Anim.GetFloat("Z"), 3);
    }

    [Fact]
    public void TheStickStartsOnlyInsideItsRingAndIsClampedToIt()
    {
        BuildPlayer();
        // Goes down beside the ring (100..300): the stick stays dead while the finger drags.
        Touch(320, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 300, TouchPhase.Moved);
        EngineLoop.Run(2);
        Assert.Equal(Vector2.zero, MobileJoystick.I.MotionPoint);
        Assert.Equal(0f, info.RB.velocity.z, 3);

        Input.SetTouches();
        EngineLoop.Step();
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        // Dragged far past the rim: full speed, not 500/170 of it.
        Touch(200, 700, TouchPhase.Moved);
        EngineLoop.Run(2);
        Assert.Equal(1f, MobileJoystick.I.MotionPoint.y, 3);
        Assert.Equal(3f, info.RB.velocity.z, 2);
    }

    [Fact]
    public void ALookPadDragTurnsTheCameraAndTheWalkFollowsItsYaw()
    {
        BuildPlayer();
        Touch(1000, 360, TouchPhase.Began);
        EngineLoop.Step();
        // A fifth of the screen width at turn speed 45 is 9 degrees of yaw.
        Touch(1256, 360, TouchPhase.Moved);
        EngineLoop.Step();
        Touch(1256, 360, TouchPhase.Stationary);
        EngineLoop.Run(2);
        Assert.Equal(9f, FreeLookCam.I.transform.eulerAngles.y, 2);
        Assert.Equal(0f, info.RB.velocity.magnitude, 3);
        Assert.Equal(0f, info.Anim.GetFloat("Z"), 3);

        Input.SetTouches();
        EngineLoop.Step();
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 300, TouchPhase.Moved);
        EngineLoop.Run(3);
        float rad = 9f * Mathf.Deg2Rad;
        Assert.Equal(1.77f * Mathf.Sin(rad), info.RB.velocity.x, 2);
        Assert.Equal(1.77f * Mathf.Cos(rad), info.RB.velocity.z, 2);
        Assert.Equal(9f, info.TF.eulerAngles.y, 2);
    }

    [Fact]
    public void APauseReleasesTheStickUntilANewTouch()
    {
        BuildPlayer();
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 300, TouchPhase.Moved);
        EngineLoop.Run(2);
        Assert.Equal(1.77f, info.RB.velocity.z, 2);

        GameController.Pause(true);
        EngineLoop.Step();
        GameController.Pause(false);
        // The same finger is still held and dragged, but the stick let it go during the pause.
        EngineLoop.Run(2);
        Assert.Equal(Vector2.zero, MobileJoystick.I.MotionPoint);
        Assert.Equal(0f, info.RB.velocity.z, 3);

        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, 300, TouchPhase.Moved);
        EngineLoop.Run(2);
        Assert.Equal(1.77f, info.RB.velocity.z, 2);
    }
}
