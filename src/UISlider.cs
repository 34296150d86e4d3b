using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that shows a value out of a maximum through its Slider.
/// </summary>
public class UISlider : MonoBehaviour
{
    public Slider Slider;

    /// <summary>
    /// The slider's range becomes 0..max and its value the current one.
    /// </summary>
    public virtual void Set(float value, float max)
    {
        Slider.minValue = 0f;
        Slider.maxValue = max;
        Slider.value = value;
    }

    public void Set(FloatValue value)
    {
        Set(value.Value, value.Max);
    }

    public void Active(bool state)
    {
        if (gameObject.activeSelf != state) gameObject.SetActive(state);
    }
}
