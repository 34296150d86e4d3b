/*
 * Third-person follow camera built as a rig. The root transform follows a target and turns in yaw,
 * the pivot child tilts in pitch, and the camera under the pivot holds a local offset that the
 * shake feature jitters. An outside caller drives it each frame through ManualUpdate with touch
 * motion and a target. In HANDLE mode touch drag turns the yaw; in AUTO_CAR mode the yaw follows
 * the car's heading unless the touch pad is being dragged. m_TargetRot carries the yaw between
 * frames and LookAt calls also set it. OnAwake caches the transforms and TouchPad.I that the other
 * methods rely on.
 */
using System;
using UnityEngine;

public class FreeLookCam : AbstractCamera {
    private Quaternion pivotQua;
    /// <summary>
    /// Can be TurnOff
    /// </summary>
    public static FreeLookCam I;

    /// <summary>
    /// The pivot is speacial point on the car or on the player character(chair)
    /// When player handle
    /// </summary>
    [SerializeField]
    private Vector3 pivotPos = new Vector3(0f, 1.5f, 0f);
    [SerializeField]
    private Vector3 pivotRot = new Vector3(15f, 0f, 0f);

    [SerializeField]
    private bool UseRotation = true;

    [SerializeField]
    private bool Smooth = true;

    [SerializeField]
    private bool UseX;

    [SerializeField]
    private float m_SmoothMoveSpeed = 0.5f;

    [SerializeField]
    private bool m_SmoothMove;

    [SerializeField]
    private Transform m_Pivot;

    /// <summary>
    /// Camera looking hierarchy
    /// </summary>
    [SerializeField]
    private Transform m_CameraRoot;

    [SerializeField]
    private Camera m_Camera;

    /// <summary>
    /// The Camera class is not recommended use transform to set Camera position and rotation
    /// plase You can do it
    /// </summary>    
    [NonSerialized]
    public Transform thisTrans;

    /// <summary>
    /// Smooth for roll camera
    /// </summary>
    [Range(0f, 180f)]
    [SerializeField]
    private float m_TurnSpeed = 45f;

    /// <summary>
    /// The smoothing for the camera to move to it's target postion and rotation.
    /// </summary>
    [SerializeField]
    private float m_TurnSmoothing = 0.1f;

    /// <summary>
    /// The maximum x of the camera.
    /// </summary>
    [SerializeField]
    private float m_TiltMax = 60f;

    /// <summary>
    /// The minimum x the camera.
    /// </summary>
    [SerializeField]
    private float m_TiltMin = -15f;

    /// <summary>
    /// x for AutoTilt mode
    /// </summary>
    [SerializeField]
    private float AutoTiltMax;

    [SerializeField]
    private float AutoTiltMin = 45f;    

    /// <summary>
    /// Copies of the inspector tilt limits, taken in OnAwake so SetMode can restore them after
    /// AUTO_CAR replaces them.
    /// </summary>
    private float defTiltMin;
    private float defTiltMax;

    private TouchPad TPad;

    /// <summary>
    /// Transform for camera control by touch
    /// </summary>
    [HideInInspector]
    public Transform camTrans;

    public float TurnSpeed {
        get { return m_TurnSpeed; }
        set { m_TurnSpeed = value; }
    }

    public CameraState PrevState = CameraState.HANDLE;
    public CameraState CurrentState = CameraState.HANDLE;

    public bool Smoothly {
        get { return Smooth; }
        set { Smooth = value; }
    }

    public void LookAt(Transform targ) {
        if (targ == null) return;
        LookAt(targ.position - thisTrans.position);
    }

    public Quaternion CameraRotation
    {
        get { return camTrans.rotation; }
    }

    public void LookAt(Vector3 lookDir) {
        // A near-zero direction is ignored because LookRotation cannot build a facing from it.
        if (Vector3.SqrMagnitude(lookDir) <= 0.00001f) return;
        Quaternion qua = Quaternion.LookRotation(lookDir);
        Vector3 euler = qua.eulerAngles;
        euler.x = euler.z = 0f;
        SetRot(Quaternion.Euler(euler));
    }

    private void SetRot(Quaternion _rot) {        
        // Only yaw is kept. Writing m_TargetRot as well as the transform stops the next
        // ManualUpdate from turning back toward the old target.
        _rot = Quaternion.Euler(0f, _rot.eulerAngles.y, 0f);
        m_TargetRot = _rot;
        thisTrans.rotation = _rot;
    }

    public void LookAtCopyFromTarget(Transform targ) {
        if (targ == null) return;
        Vector3 euler = targ.eulerAngles;
        euler.x = euler.z = 0f;
        // SetRot strips pitch and roll itself, so passing the full rotation gives the same yaw.
        SetRot(targ.rotation);
    }

    public Camera Get {
        get { return m_Camera; }
    }

    protected override void Destroy()
    {        
        I = null;
    }

    protected override void OnAwake() {        
        I = this;
        defTiltMin = m_TiltMin;
        defTiltMax = m_TiltMax;
        pivotQua = Quaternion.Euler(pivotRot);
        thisTrans = transform;
        // If no pivot is assigned, the first child is used, so the object needs at least one
        // child.
        if (m_Pivot == null) m_Pivot = thisTrans.GetChild(0);

        if (m_Camera == null) m_Camera = GetComponentInChildren<Camera>(true);
        if (m_CameraRoot == null && m_Camera != null) m_CameraRoot = m_Camera.transform;
        // From here on m_Camera must be set. All camera offsets and shake return to positions
        // measured from camOriginalPos.
        camTrans = m_Camera.transform;        
        camOriginalPos = camTrans.localPosition;
        currentCamPos = camOriginalPos;
        TPad = TouchPad.I;
        m_TargetRot = thisTrans.localRotation;
        m_PivotTargetRot = m_Pivot.localRotation;
        SetMode(CurrentState);        
    }

    private void OnEnable()
    {
        // Every enable, including through Active(true), puts the pivot back at the pitch given by
        // pivotRot.
        m_Pivot.localRotation = pivotQua;        
    }

    public void SetMode(CameraState newState) {
        if (CurrentState == newState) return;

        // Defaults are restored first, so switching away from AUTO_CAR drops its tilt limits.
        m_TiltMax = defTiltMax;
        m_TiltMin = defTiltMin;
        switch (newState)
        {
            case CameraState.HANDLE:
                TPad.ChangeTouchArea(0);
                PositionCameraToChar();
                break;
            case CameraState.AUTO_CAR:
                TPad.ChangeTouchArea(1);
                m_TiltMax = AutoTiltMax;
                m_TiltMin = AutoTiltMin;
                break;
        }

        PrevState = CurrentState;
        CurrentState = newState;
    }

    /// <summary>
    /// then call ownwer player of the car
    /// </summary>
    /// <param name="size"></param>
    public void PositionCameraToCar(Vector3 size)
    {
        // Example: a size of (2, 1.5, 4) puts the pivot at height 1.0 and the camera 7 units
        // behind it. The 17 degree pitch is only a target: the pivot itself is reset to pivotQua
        // and moves toward the target in ManualUpdate only when UseX is on.
        m_Pivot.localPosition = new Vector3(0f, size.y - 0.5f, 0);
        currentCamPos = new Vector3(0f, 0f, - 5f - size.z * 0.5f);
        camTrans.localPosition = currentCamPos;                                     
        m_PivotTargetRot = Quaternion.Euler(17f, 0f, 0f);
        m_Pivot.localRotation = pivotQua;
    }
        
    public void PositionCameraToChar()
    {        
        camTrans.localPosition = camOriginalPos;
        m_Pivot.localPosition = pivotPos;
        currentCamPos = camOriginalPos;
        m_Pivot.localRotation = pivotQua;
    }

    private Quaternion AutoCar(ref Vector2 motionDir, Transform _target,ref Vector3 prevAngles) {
        // A drag on the touch pad overrides the automatic heading with manual turning.
        if (TPad.Dragging) return Handle(ref motionDir);
        Rigidbody rBody = _target.GetComponent<Rigidbody>();        
        Vector3 localVelosity = Player.CurrentObjectPlayerControl.InverseTransformDirection(rBody.velocity);

        float backwardsAngle;
        // Velocity is measured in the local space of the object the player controls. Below the
        // threshold the car counts as reversing and the yaw turns 180 degrees; for example, a car
        // yaw of 30 gives 210.
        if (localVelosity.z < speedWhenVehicleMoveToBackAndNeedRotationCamera)
            backwardsAngle = 180f;
        else backwardsAngle = 0f;
        m_TargetRot = Quaternion.Euler(0,
            _target.eulerAngles.y + backwardsAngle, 0);        
        
        return m_TargetRot;
    }

    private Quaternion Handle(ref Vector2 motionDir) {
        // Adds motionDir.x times m_TurnSpeed degrees per call with no time scaling; for example,
        // 0.1 × 45 gives 4.5 degrees.
        m_TargetRot *= Quaternion.Euler(0f, motionDir.x * m_TurnSpeed, 0f);        
        return m_TargetRot;
    }

    public void ManualUpdate(Vector2 motionDir, float timeDelta, Transform target) {
        // The smooth follow uses TimeManager.TimeDeltaTime, not the timeDelta argument.
        thisTrans.position = m_SmoothMove ? Vector3.Lerp(thisTrans.position, target.position, m_SmoothMoveSpeed * TimeManager.TimeDeltaTime) : target.position;        
        Quaternion _targetRot;                
        Quaternion current = thisTrans.localRotation;

        Vector3 euler_angles = current.eulerAngles;
        switch (CurrentState)
        {
            case CameraState.HANDLE:
                _targetRot = Handle(ref motionDir);
                break;            
            case CameraState.AUTO_CAR:                
                    _targetRot = AutoCar(ref motionDir, target, ref euler_angles);                
                break;
            default:
                _targetRot = TransUtil.RotZero;
                break;
        }

        // This is the Slerp fraction for the frame. With Smooth off or a rate of 0, the root snaps
        // straight to the target yaw.
        float rate = timeDelta * m_TurnSmoothing;        
        var willInterpolate = Smooth && rate > 0;
        thisTrans.localRotation = willInterpolate ? Quaternion.Slerp(current, _targetRot, rate) : _targetRot;

        if (UseX) {
            Vector3 euler = m_PivotTargetRot.eulerAngles;
            euler.x -= motionDir.y * m_TurnSpeed;
            // Wraps the pitch into the range 0 to 360; for example, -20 becomes -20 - (-1 × 360) =
            // 340.
            euler.x -= (float) Math.Floor(euler.x / 360f) * 360f;
            if (euler.x < 180f) {
                if (euler.x >= m_TiltMin) euler.x = m_TiltMin;
            } else if (euler.x < (360f - m_TiltMax)) euler.x = 360f - m_TiltMax;            
            m_PivotTargetRot = Quaternion.Euler(euler.x, 0, 0);            
            m_Pivot.localRotation = Smooth ? Quaternion.Slerp(m_Pivot.localRotation, m_PivotTargetRot, rate) : m_PivotTargetRot;
        }

#region Shake Feature
        // The shake timer counts down only while TimeManager.TimeScaleTime is above 0, so a pause
        // freezes the current offset. Once the timer runs out, the camera returns to
        // currentCamPos.
        if (shakeDuration > 0) {
            if (TimeManager.TimeScaleTime > 0f) {
                shakeDuration -= timeDelta;
                camTrans.localPosition = currentCamPos + shakeAmount * UnityEngine.Random.onUnitSphere;
            }
        } else {
            camTrans.localPosition = currentCamPos;
        }
#endregion


    }

    #region ICameraManageable

    public override int ID {
        get { return 1; }
    }

    public override Camera Camera {
        get { return m_Camera; }
    }

    public override Transform Pivot {
        // Pivot reports the root transform, not m_Pivot.
        get { return thisTrans; }
    }

    public override void Active(bool state) {
        // Switches both this component and the camera it renders through.
        enabled = state;
        if (m_Camera) m_Camera.enabled = state;
    }
    #endregion

    #region Shake Feature

    private Vector3 currentCamPos;
    private Vector3 camOriginalPos;

    private float shakeDuration = 0;
    private float shakeAmount = 0.2f;

    public void ShakeIt(float time, float amount = 0.2f) {        
        // A new call replaces any running shake rather than adding to it.
        shakeAmount = amount;
        shakeDuration = time;
    }
    #endregion

    private Quaternion m_TargetRot, m_PivotTargetRot;        
    /// <summary>
    /// Scan for BCarController.velosity.z
    /// Z axis of product
    /// if the product at motion backwards
    /// player thisding vehicle travel to the back
    /// Z axis must be -3~-10
    /// Z axis at normal backwards motion = 60/3.6=-16.66...
    /// becouse sqrt is long way then we use inverval
    /// beginInterval = -3.333;
    /// endInterval = -10;    
    /// </summary>
    const float speedWhenVehicleMoveToBackAndNeedRotationCamera = -3.333f;
}
