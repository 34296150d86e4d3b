/*
 * Runs a touch-driven scope view for a sniper rifle: aiming swaps from the main camera and
 * free-look rig to the first camera, touch drags turn the player and the camera, and zoom changes
 * set the field of view. Rifle on and off events from ChooseWeaponController set the state to On
 * or Off, and the aim button toggles between On and Aim. The State setter is the single switch
 * point: it enables per-frame Update only in Aim, swaps the enabled cameras through ViewAim, and
 * then notifies OnChangeState listeners such as SniperRifleUI, which Start wires up.
 */
using UnityEngine;
using UnityEngine.Events;

public sealed class SniperRifleControl : MonoBehaviour
{
    public Camera MainCamera;
    public Camera FirstCamera;
    private Transform FirstCameraTransform;

    public float MaxZoom = 60;

    public float MinZoom = 20;

    /// <summary>
    /// Magnification factor, 1 at the widest field of view; Update divides drag motion by it, so
    /// turning slows as zoom grows.
    /// </summary>
    public float Zoom = 1;

    public float MaxAngle = 60;

    public float MinAngle = -45;

    public FreeLookCam LookCam;

    public SniperRifleUI SniperRifleUI;

    public enum SniperControlState { Off, On, Aim }
    public UnityAction<SniperControlState> OnChangeState;
    public SniperControlState State
    {
        get
        {
            return state;
        }
        set
        {
            // Assigning the current state does nothing, so no camera swap and no notification
            // happen.
            if (state == value)
                return;

            state = value;
            switch (state)
            {
                case SniperControlState.Off:
                    enabled = false;
                    ViewAim(false);
                    // Clearing isRotate here means the next drag starts a fresh reference point
                    // instead of reusing an old touch.
                    isRotate = false;
                    break;
                case SniperControlState.On:
                    enabled = false;
                    ViewAim(false);
                    break;
                case SniperControlState.Aim:
                    enabled = true;
                    ViewAim(true);
                    break;
            }
            if (OnChangeState != null) OnChangeState(state);
        }
    }
    /// <summary>
    /// Starts at On so that the Off assignment in Start passes the equality check and actually
    /// disables the component and cameras.
    /// </summary>
    private SniperControlState state = SniperControlState.On;
    /// <summary>
    /// Constant multiplier applied to the dpi-scaled drag distance in Update.
    /// </summary>
    private const float K = 180f;
    private bool isRotate;
    private Vector2 motionPoint;
    private Vector2 m_PreviousPos;
    private Vector2 scaleRatio;
    private Vector2 pointerDelta;
    private Vector3 oldEulers;
    private Vector3 newEulers;
    private Vector3 oldEulersCamera;
    private Vector3 newEulersCamera;
    private float screenLeft;
    private float screenRight;
    private float screenHeight;

    private void Awake()
    {
        FirstCameraTransform = FirstCamera.transform;

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Touches only rotate when x lies between 10% and 80% of the width and y is above the
        // bottom 15%; on a 1000 px wide screen that is x from 100 to 800.
        screenLeft = screenWidth * 0.1f;
        screenRight = screenWidth * 0.8f;
        this.screenHeight = screenHeight * 0.15f;

        scaleRatio.x = scaleRatio.y = Screen.dpi;
    }
    private void OnClickModeButton()
    {
        State = (state == SniperControlState.On) ? SniperControlState.Aim : SniperControlState.On;
    }
    private void Start()
    {
        SniperRifleUI.Init(this);

        ChooseWeaponController.I.SniperRifleOn += OpenRifleMode;
        ChooseWeaponController.I.SniperRifleOff += CloseRifleMode;
        UserInterfaceCallback.ClickAim += OnClickModeButton;
        // Start leaves the view in Off until a rifle-open event arrives.
        State = SniperControlState.Off;
    }
    private void Update()
    {
        int touchCount = Input.touchCount;
        if (touchCount > 0)
        {
            bool isTouch = false;
            // Only the first touch inside the drag area is used; if none is inside, rotation
            // stops.
            for (int i = 0; i < touchCount; i++)
            {
                Vector3 touchPos = Input.touches[i].position;
                if ((touchPos.x <= screenRight && touchPos.x >= screenLeft) && touchPos.y >= screenHeight)
                {
                    pointerDelta = touchPos;
                    // On the first frame of a drag the reference point is set to the touch itself,
                    // so the view does not jump to the finger.
                    if (isRotate == false)
                    {
                        isRotate = true;
                        m_PreviousPos = pointerDelta;
                    }
                    isTouch = true;
                    break;
                }
            }
            if (isTouch == false)
            {
                isRotate = false;
            }
        }
        else
        {
            isRotate = false;
        }
        // Example: a 10 px drag at 180 dpi with Zoom 1 gives 180 * 10 / 180 = 10; with Zoom 2 it
        // gives 5.
        motionPoint.x = K * (pointerDelta.x - m_PreviousPos.x) / (scaleRatio.x * Zoom);
        motionPoint.y = K * (pointerDelta.y - m_PreviousPos.y) / (scaleRatio.y * Zoom);

        // Small motions are ignored without moving m_PreviousPos, so slow drags add up until the
        // offset passes a magnitude of 1.
        if (motionPoint.sqrMagnitude > 1)
        {
            float absYPoint = Mathf.Abs(motionPoint.x);
            float absXPoint = Mathf.Abs(motionPoint.y);

            m_PreviousPos = pointerDelta;

            float newAngle = oldEulers.y + motionPoint.x;
            // The lerp factor grows with drag size and frame time, so larger drags close more of
            // the gap per frame.
            newEulers.y = Mathf.LerpAngle(oldEulers.y, newAngle, absYPoint * TimeManager.TimeDeltaTime);
            oldEulers.y = newEulers.y;
            Player.Info.TF.localEulerAngles = oldEulers;

            float newAngleCamera = oldEulersCamera.x - motionPoint.y;
            // A pitch outside MinAngle..MaxAngle is rejected outright rather than clamped, so the
            // camera stops just short of either limit.
            if (newAngleCamera > MinAngle && newAngleCamera < MaxAngle)
            {
                newEulersCamera.x = Mathf.LerpAngle(oldEulersCamera.x, newAngleCamera, absXPoint * TimeManager.TimeDeltaTime);
                oldEulersCamera.x = newEulersCamera.x;
                FirstCameraTransform.localEulerAngles = oldEulersCamera;
            }
        }
    }

    /// <summary>
    /// Example with MaxZoom 60 and MinZoom 20: a delta of 0.5 lowers the field of view by 20, from
    /// 60 to 40, giving Zoom = 1 + (60 - 40) / 20 = 2; at 20 degrees Zoom is 3.
    /// </summary>
    public void ChangeZoom(float delta)
    {
        delta = -delta * (MaxZoom - MinZoom);
        FirstCamera.fieldOfView = Mathf.Clamp(FirstCamera.fieldOfView + delta, MinZoom, MaxZoom);
        Zoom = 1 + (MaxZoom - FirstCamera.fieldOfView) / MinZoom;
    }

    private void OpenRifleMode()
    {
        // Opening the rifle always starts from level pitch at the widest view.
        oldEulersCamera = newEulersCamera = TransUtil.V3Zero;
        FirstCameraTransform.localEulerAngles = oldEulersCamera;
        FirstCamera.fieldOfView = MaxZoom;
        Zoom = 1;
        State = SniperControlState.On;
    }
    private void CloseRifleMode()
    {
        FirstCamera.fieldOfView = MaxZoom;
        Zoom = 1;
        State = SniperControlState.Off;
    }
    private void ViewAim(bool active)
    {
        if (active)
        {
            // Snapshots the player's angles so yaw continues from the current heading and Update
            // keeps the x and z values when it writes them back.
            oldEulers = newEulers = Player.Info.TF.localEulerAngles;
        }
        OffViewAim(!active);
    }
    /// <summary>
    /// True turns on the main camera and free-look and turns off the first camera; false does the
    /// reverse.
    /// </summary>
    private void OffViewAim(bool isEnabled)
    {
        MainCamera.enabled = isEnabled;
        FirstCamera.enabled = !isEnabled;
        LookCam.enabled = isEnabled;
    }
}
