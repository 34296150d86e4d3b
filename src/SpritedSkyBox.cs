/*
 * Keeps a six-sprite sky box centred on the active managed camera's pivot. When m_UseFarClip is
 * set, it scales the box to fit inside the camera's far clip plane. LateUpdate detects a changed
 * far plane, recomputes the target size, and rescales, with m_Size as the box's unscaled size.
 */
using UnityEngine;

public class SpritedSkyBox : MonoBehaviour
{
    [SerializeField]
    private bool m_UseFarClip;
    [SerializeField]
    private float m_RealSize = 100f;
    [SerializeField]
    private Sprite m_SpriteLeft;
    [SerializeField]
    private Sprite m_SpriteRight;
    [SerializeField]
    private Sprite m_SpriteFront;
    [SerializeField]
    private Sprite m_SpriteRear;
    [SerializeField]
    private Sprite m_SpriteUp;
    [SerializeField]
    private Sprite m_SpriteDown;
    [HideInInspector]
    [SerializeField]
    private float m_Size = 5.12f;
    
    private Transform m_TF;

    /// <summary>
    /// Starts at -1 so the first frame with a camera always counts as a change.
    /// </summary>
    private float m_FarClipPlane = -1f;

    /// <summary>
    /// sqrt(3)/3, that is 1/sqrt(3).
    /// </summary>
    readonly float DIAGONAL_CUBE = Mathf.Sqrt(3) / 3;
    const float SIZE = 1f;

    void Awake()
    {
        m_TF = transform;
    }

    /// <summary>
    /// Size = 2 x far x sqrt(3)/3 - 1, so that the box fits inside the far plane. For example, far
    /// 1000 gives 2000 x 0.577 - 1, about 1153.7. The value first read from m_RealSize is not used.
    /// </summary>
    private float GetRealSize()
    {
        float size = m_RealSize;
        float cameraSize = m_FarClipPlane * 2;
        // rs = cs * DC - SI1
        size = cameraSize * DIAGONAL_CUBE - SIZE;
        return size;
    }

    void SetScale()
    {
        // For example, 1153.7 / 5.12 gives a uniform scale of about 225.3.
        float s = m_RealSize / m_Size;
        m_TF.localScale = new Vector3(s, s, s);
    }

    void ChangeFarClipPlane(float value)
    {
        // When the option is off, m_FarClipPlane stays at -1, so LateUpdate sees a change and
        // rescales from the serialized m_RealSize every frame.
        if (!m_UseFarClip)
            return;
        m_FarClipPlane = value;
        m_RealSize = GetRealSize();
    }

    void LateUpdate()
    {
        ICameraManageable man = CameraUtillity.GetManageActiveCamera();
        if (man != null)
        {
            float far = man.Camera.farClipPlane;
            if (m_FarClipPlane != far)
            {
                ChangeFarClipPlane(far);
                SetScale();
            }

            m_TF.position = man.Pivot.position;
        }
    }
}
