using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar drawn by an image's fill that moves to each new value at Speed (fill per second, unscaled
/// time) instead of jumping; a drop is reported through Decrease.
/// </summary>
public class UIImageSliderSmooth : UISlider
{
    public Image Fill;
    public float Speed = 1f;

    private float m_Target = -1f;

    /// <summary>
    /// Raised when a Set lowers the bar, before the fill starts moving down.
    /// </summary>
    public event Action<UIImageSliderSmooth> Decrease;

    /// <summary>
    /// The first Set shows its value at once; later ones move the fill there over time.
    /// </summary>
    public override void Set(float value, float max)
    {
        float target = max > 0f ? Mathf.Clamp01(value / max) : 0f;
        bool first = m_Target < 0f;
        bool lower = !first && target < m_Target;
        m_Target = target;

        if (first || !isActiveAndEnabled) Fill.fillAmount = target;
        if (lower && Decrease != null) Decrease(this);
    }

    /// <summary>
    /// World position of the fill's moving end (the middle of its right edge at the shown amount).
    /// </summary>
    public Vector3 EdgePosition
    {
        get
        {
            var corners = new Vector3[4];
            Fill.rectTransform.GetWorldCorners(corners);
            Vector3 bottom = Vector3.Lerp(corners[0], corners[3], Fill.fillAmount);
            Vector3 top = Vector3.Lerp(corners[1], corners[2], Fill.fillAmount);
            return (bottom + top) * 0.5f;
        }
    }

    private void Update()
    {
        if (m_Target < 0f) return;
        Fill.fillAmount = Mathf.MoveTowards(Fill.fillAmount, m_Target, Speed * Time.unscaledDeltaTime);
    }
}
