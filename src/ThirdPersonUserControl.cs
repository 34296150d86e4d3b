/*
 * Turns stick and camera input into commands for a ThirdPersonCharacter. MoveUpdate takes the
 * camera's forward as the rotation direction, or a level target rotation, and rotates the stick by
 * the character's facing. It then classifies the stick's size as idle, walk or run and runs the
 * character's ManualUpdate. Player control applies only while the target's AI reports NoActive,
 * and AI activate and deactivate events switch it. Jump and crouch clicks from the UI write
 * directly to the character.
 */
using UnityEngine;

/// <summary>
/// MoveDir holds the stick's x and y, and Rot holds the camera rotation.
/// </summary>
public class CharacterMoveData
{
    public Vector2 MoveDir = new Vector2();

    public Quaternion Rot = new Quaternion();

    public void SetMoveDir(float x, float y)
    {
        this.MoveDir.x = x;
        this.MoveDir.y = y;
    }
}

public class ThirdPersonUserControl : IUserMoveControl<CharacterInfo, CharacterMoveData>
{
    private CharacterInfo character;

    private ThirdPersonCharacter moveControl;
    private bool isActive;

    private GameObject go;

    public void Init()
    {
        UserInterfaceCallback.ClickJump += OnClickJump;
        UserInterfaceCallback.ClickCrouch += OnClickCrouch;
    }

    /// <summary>
    /// The previous target's AI handlers are removed before subscribing to the new one, so handlers
    /// are not stacked. Passing the current target again does nothing.
    /// </summary>
    public void SetTarget(CharacterInfo target)
    {
        if (character == target)
        {
            return;
        }

        if (character != null)
        {
            character.AI.WasActive -= OnActiveAI;
            character.AI.WasDeactive -= OnDeactiveAI;
        }

        character = target;

        moveControl = target.MoveControl;
        character.AI.WasActive += OnActiveAI;
        character.AI.WasDeactive += OnDeactiveAI;
    }

    private void OnClickJump()
    {
        moveControl.IsJump = true;
        // A jump also ends a crouch. The crouch setter still ignores this while the character is
        // not grounded.
        moveControl.IsCrouch = false;
    }

    private void OnClickCrouch()
    {
        moveControl.IsCrouch = !moveControl.IsCrouch;
    }

    private void OnActiveAI()
    {
        if (character != null && character.GO.activeSelf)
        {
            InnerActive(false);
        }
    }

    private void OnDeactiveAI()
    {
        if (character != null && character.GO.activeSelf)
        {
            InnerActive(true);
        }
    }

    public bool Active { get { return isActive; } set { InnerActive(value); } }

    private void InnerActive(bool state)
    {
        isActive = state;
    }


    /// <summary>
    /// Once the AI is in any state other than NoActive, the active flag drops and stays off until
    /// it is turned on again through Active, SetUserControl or the AI deactivate event.
    /// </summary>
    public void MoveUpdate(CharacterMoveData data)
    {
        if (isActive)
        {
            isActive = character.AI.State == ImprovedAICharacterControl.AIStateControl.NoActive; 
        }
        if (!isActive)
        {
            return;
        }

        var moveInput = data.MoveDir;
        Quaternion cameraRot = data.Rot;

        Vector3 camDirection = cameraRot * TransUtil.V3Forward;

        InputData input = moveControl.Input;

        input.RotDir.x = camDirection.x;
        input.RotDir.z = camDirection.z;

        if (!moveControl.Parameters.UseRotDir)
        {
            var eul = cameraRot.eulerAngles;

            eul.x = eul.z = 0;

            input.TargetRotate = Quaternion.Euler(eul);
        }
        // Stick y maps to the character's local forward axis, so the input follows where the
        // character faces.
        input.MoveDir = character.TF.rotation * new Vector3(moveInput.x, 0, moveInput.y);

        moveControl.Parameters.SmoothRot = false;

        TypeLinearMove move = TypeLinearMove.Idle;

        // The squared magnitude is compared with the thresholds. Stick (0.3,0.3) gives 0.18, which
        // is Walk. Stick (0.6,0.6) gives 0.72, which is Run. Exactly 0.25, like zero, matches
        // neither branch and stays Idle.
        float sqr = moveInput.x * moveInput.x + moveInput.y * moveInput.y;

        if (sqr > CommonCharacterInfo.IdleSqr && sqr < CommonCharacterInfo.WalkSqr)
        {
            move = TypeLinearMove.Walk;
        }
        else if (sqr > CommonCharacterInfo.WalkSqr)
        {
            move = TypeLinearMove.Run;
        }

        moveControl.Input.SetTypeLinearMove(move);


        moveControl.ManualUpdate();
    }

    public void SetUserControl()
    {
        character.AI.Active(false);
        InnerActive(true);
    }

    public void SetAIControl()
    {
        character.AI.Active(true);
        InnerActive(false);
    }
}
