using UnityEngine;
using Xunit;

// The rules of the on-screen stick and the look pad, in the game scene: the stick's area is the
// left of the screen below 480 px, the ring 200 (170 px of throw), the look pad the right.
public class CharacterTests : GameTest
{
    // A finger goes down on the stick's rest place (200,200) and drags up to y.
    static void Stick(float y)
    {
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(200, y, TouchPhase.Moved);
    }

    [Fact]
    public void TheStickWalksThePlayer()
    {
        LoadGameScene();
        Stick(300);
        EngineLoop.Run(30);
        // 100 px of a 170 px ring (106 canvas units × 1280/800): 0.59 of the walk's 5 m/s.
        Assert.Equal(0.59f, MobileJoystick.I.MotionPoint.y, 2);
        Assert.Equal(0.59f, Player.Info.Anim.GetFloat("Z"), 2);
        Assert.InRange(Player.Info.TF.position.z, 2.5f, 3f);
        Assert.Equal(0f, Player.Info.TF.position.x, 2);
    }

    [Fact]
    public void TheStickStartsOnlyInsideItsAreaAndIsClampedToItsRing()
    {
        LoadGameScene();
        // Goes down on the look pad: the stick stays dead while the finger drags.
        Touch(700, 200, TouchPhase.Began);
        EngineLoop.Step();
        Touch(700, 300, TouchPhase.Moved);
        EngineLoop.Run(2);
        Assert.Equal(Vector2.zero, MobileJoystick.I.MotionPoint);

        Input.SetTouches();
        EngineLoop.Step();
        // Dragged far past the rim: full throw, not 500/170 of it.
        Stick(700);
        EngineLoop.Run(2);
        Assert.Equal(1f, MobileJoystick.I.MotionPoint.y, 3);
        Assert.Equal(1f, Player.Info.Anim.GetFloat("Z"), 2);
    }

    [Fact]
    public void ALookPadDragTurnsTheCameraAndTheWalkFollowsItsYaw()
    {
        LoadGameScene();
        Touch(1000, 360, TouchPhase.Began);
        EngineLoop.Step();
        // A fifth of the screen width at turn speed 45 is 9 degrees of yaw.
        Touch(1256, 360, TouchPhase.Moved);
        EngineLoop.Step();
        Touch(1256, 360, TouchPhase.Stationary);
        EngineLoop.Run(30);
        Assert.Equal(9f, FreeLookCam.I.transform.eulerAngles.y, 1);
        Assert.Equal(0f, Player.Info.Anim.GetFloat("Z"), 3);

        Input.SetTouches();
        EngineLoop.Step();
        Stick(300);
        EngineLoop.Run(3);
        Assert.Equal(9f, Player.Info.TF.eulerAngles.y, 1);
    }

    [Fact]
    public void APauseReleasesTheStickUntilANewTouch()
    {
        LoadGameScene();
        Stick(300);
        EngineLoop.Run(2);
        Assert.Equal(0.59f, MobileJoystick.I.MotionPoint.y, 2);

        GameController.Pause(true);
        EngineLoop.Step();
        GameController.Pause(false);
        // The same finger is still held and dragged, but the stick let it go during the pause.
        EngineLoop.Run(2);
        Assert.Equal(Vector2.zero, MobileJoystick.I.MotionPoint);

        Stick(300);
        EngineLoop.Run(2);
        Assert.Equal(0.59f, MobileJoystick.I.MotionPoint.y, 2);
    }
}
