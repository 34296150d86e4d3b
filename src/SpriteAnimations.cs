using UnityEngine;

/// <summary>
/// Plays a simple animation on a world sprite's transform, as AnimationsInCanvas does on the UI:
/// ShrinkEnlarge pulses the scale up to Scale times once per Period (unscaled time); None plays
/// nothing. Without Loop one pulse is played.
/// </summary>
public class SpriteAnimations : MonoBehaviour
{
    public AnimationsInCanvas.TypeAnimation TA;
    public bool Loop = true;
    public float Period = 1f;
    public float Scale = 1.3f;

    private bool m_Playing;
    private float m_Time;
    private Vector3 m_StartScale;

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
        if (!m_Playing || TA == AnimationsInCanvas.TypeAnimation.None) return;

        m_Time += Time.unscaledDeltaTime;
        if (!Loop && m_Time >= Period)
        {
            StopAnim();
            return;
        }

        float t = Mathf.PingPong(m_Time * 2f / Period, 1f);
        transform.localScale = m_StartScale * Mathf.Lerp(1f, Scale, t);
    }
}
