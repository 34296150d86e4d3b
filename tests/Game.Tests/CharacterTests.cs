using UnityEngine;
using Xunit;

public class CharacterTests : GameTest
{
    private CharacterInfo info;

    // The player with GameTest's input rig: the stick's ring is 200×200 at (200,200); the pad
    // covers (750..1250, 10..710).
    private void BuildScene()
    {
        EngineLoop.Build(() =>
        {
            BuildInputRig();
            SerializedFields.Set(BuildCameraRig(), "Smooth", false);
            info = BuildPlayer();
            var tpc = info.GetComponent<ThirdPersonCharacter>();
            tpc.Parameters.UseMoveSpeed = true;
            tpc.Parameters.MoveSpeed = 3f;
            // No ground here: the player does not fall.
            info.GetComponent<Rigidbody>().useGravity = false;
        });
        EngineLoop.Step();
    }

    [Fact]
    public void TheJoystickMovesThePlayerAlongTheCameraYaw()
    {
        BuildScene();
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
        BuildScene();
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
        BuildScene();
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
        BuildScene();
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
