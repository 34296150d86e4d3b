/*
 * Shows the zoom slider and its readout only while aiming, and sends slider movement to
 * SniperRifleControl as the change since the last value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SniperRifleUI : MonoBehaviour
{
    private SniperRifleControl Control;

    [Header("UI:")]
    public Slider ZoomRifleSlider;

    public Text ZoomText;

    /// <summary>
    /// Last slider value seen, used to turn absolute slider values into deltas.
    /// </summary>
    private float prevValue;

    private void OnChangeState(SniperRifleControl.SniperControlState state)
    {
        gameObject.SetActive((state == SniperRifleControl.SniperControlState.Aim) ? true : false);

        if (state == SniperRifleControl.SniperControlState.Off)
            ZoomRifleSlider.value = 0;
    }
    public void Init(SniperRifleControl control)
    {
        Control = control;
        Control.OnChangeState += OnChangeState;
        ZoomRifleSlider.onValueChanged.AddListener(SliderUpdate);
        // Initial readout matching Zoom 1.
        ZoomText.text = "1.0";
    }

    private void SliderUpdate(float value)
    {
        float delta = value - prevValue;
        prevValue = value;
        Control.ChangeZoom(delta);
        ZoomText.text = Control.Zoom.ToString("0.0");
    }
}
