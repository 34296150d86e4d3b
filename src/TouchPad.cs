using System;
using UnityEngine;

/// <summary>
/// Look pad. A finger that goes down inside the current touch area drags it until it lifts;
/// PublicMotionPoint is that finger's movement in the frame, in screen widths, times
/// SensitivityX and SensitivityY (zero when nothing drags). ChangeTouchArea chooses the area by
/// index (FreeLookCam: 0 on foot, 1 in a car) and ends a drag in progress.
/// </summary>
public class TouchPad : MonoSingleton<TouchPad>
{
    public class TouchPadArgs
    {
        public Vector2 StartPoint;
        public Vector2 EndPoint;
    }

    public event Action<TouchPadArgs> StartTouch;
    public event Action<TouchPadArgs> EndTouch;

    const int nullId = -100;

    [SerializeField]
    private RectTransform[] TouchAreas = new RectTransform[0];

    public float SensitivityX = 1f;
    public float SensitivityY = 1f;

    private RectTransform checkArea;
    private int lastFingerId = nullId;
    private Vector2 lastPos;
    private Vector2 motionPoint;
    private TouchPadArgs m_Args = new TouchPadArgs();

    public Vector2 PublicMotionPoint
    {
        get { return motionPoint; }
    }

    public bool Dragging
    {
        get { return lastFingerId != nullId; }
    }

    protected override void OnAwake()
    {
        ChangeTouchArea(0);
    }

    public void ChangeTouchArea(int index)
    {
        StopDrag();
        checkArea = index < TouchAreas.Length ? TouchAreas[index] : null;
    }

    private bool Contains(Vector2 pos)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(checkArea, pos, GameMenu.UICamera);
    }

    private void BeginDrag(int id, Vector2 pos)
    {
        lastFingerId = id;
        lastPos = pos;
        m_Args.StartPoint = pos;
        m_Args.EndPoint = pos;
        if (StartTouch != null)
        {
            StartTouch(m_Args);
        }
    }

    /// <summary>
    /// Does nothing unless a finger drags, so EndTouch comes once per drag.
    /// </summary>
    private void StopDrag()
    {
        motionPoint = Vector2.zero;
        if (lastFingerId == nullId)
        {
            return;
        }
        lastFingerId = nullId;
        m_Args.EndPoint = lastPos;
        if (EndTouch != null)
        {
            EndTouch(m_Args);
        }
    }

    private void Update()
    {
        motionPoint = Vector2.zero;
        int count = Input.touchCount;
        if (count == 0 || TimeManager.TimeScaleTime < 0.01f)
        {
            StopDrag();
            return;
        }

        bool found = false;
        for (int i = 0; i < count; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.fingerId == lastFingerId)
            {
                found = true;
                Vector2 pos = touch.position;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    lastPos = pos;
                    StopDrag();
                    continue;
                }
                float invWidth = 1f / Screen.width;
                motionPoint.x = (pos.x - lastPos.x) * invWidth * SensitivityX;
                motionPoint.y = (pos.y - lastPos.y) * invWidth * SensitivityY;
                lastPos = pos;
                m_Args.EndPoint = pos;
            }
            else if (lastFingerId == nullId && touch.phase == TouchPhase.Began && Contains(touch.position))
            {
                found = true;
                BeginDrag(touch.fingerId, touch.position);
            }
        }

        // The dragging finger is gone without an Ended phase.
        if (!found)
        {
            StopDrag();
        }
    }

    private void OnDisable()
    {
        StopDrag();
    }
}
