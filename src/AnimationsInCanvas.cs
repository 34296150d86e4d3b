using UnityEngine;

/// <summary>
/// Plays a simple animation on a UI element's transform. ShrinkEnlarge pulses the scale between
/// the scale it had when played and Scale times that, once per Period (unscaled time); None plays
/// nothing. Without Loop one pulse is played.
/// </summary>
public class AnimationsInCanvas : MonoBehaviour
{
    public enum TypeAnimation
    {
        None,
        ShrinkEnlarge,
    }

    public TypeAnimation TA;
    public bool Loop;
    public bool PlayOnEnable;
    public float Period = 1f;
    public float Scale = 1.3f;

    private bool m_Playing;
    private float m_Time;
    private Vector3 m_StartScale;

    private void OnEnable()
    {
        if (PlayOnEnable) PlayAnim();
    }

    private void OnDisable()
    {
        StopAnim();
    }

    public void PlayAnim()
    {
        if (m_Playing) return;
        m_Playing = true;
        m_Time = 0f;
        m_StartScale = transform.localScale;
    }

    /// <summary>
    /// Stops and puts the scale back as it was when played.
    /// </summary>
    public void StopAnim()
    {
        if (!m_Playing) return;
        m_Playing = false;
        transform.localScale = m_StartScale;
    }

    private void Update()
    {
        if (!m_Playing || TA == TypeAnimation.None) return;

        m_Time += Time.unscaledDeltaTime;
        if (!Loop && m_Time >= Period)
        {
            StopAnim();
            return;
        }

        // 0 at the start of each period, 1 at its middle, back to 0 at its end.
        float t = Mathf.PingPong(m_Time * 2f / Period, 1f);
        transform.localScale = m_StartScale * Mathf.Lerp(1f, Scale, t);
    }
}
