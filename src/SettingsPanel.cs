/*
 * Keeps the settings UI in step with audio volumes and look sensitivity. Start marks the panel as
 * started, refreshes the buttons and sliders, and then subscribes the slider listeners; later
 * OnEnable calls only refresh. The toggles switch a volume between 0 and 1 and update each on/off
 * button pair. Each slider shows the average of two FloatValue ranges, and moving it writes the
 * same value to both X and Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject SoundOnButton;
    [SerializeField]
    private GameObject SoundOffButton;
    [SerializeField]
    private GameObject MusicOnButton;
    [SerializeField]
    private GameObject MusicOffButton;

    private bool m_IsStart;
    
    #region PUBLIC METHODS

    private void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so the first refresh is left to
        // Start.
        if(m_IsStart)
		{
            Init();
		}
    }

	private void Init()
	{
        CheckAudio();
        CheckSensitivity();
    }

	private void Start()
    {
        m_IsStart = true;
        Init();
        // Listeners are attached after Init so that the first value assignment does not write back
        // into LookSensitivity.
        InitSensitivity(true);
    }

    private void CheckAudio()
    {
        float soundVol = AudioController.SoundVolume;

        // For a non-negative volume exactly one button of each pair is shown; for example, 0.4
        // shows On.
        SoundOnButton.SetActive(soundVol > 0);
        SoundOffButton.SetActive(soundVol == 0);        

        float musicVol = AudioController.MusicVolume;

        MusicOnButton.SetActive(musicVol > 0);
        MusicOffButton.SetActive(musicVol == 0);
    }

    public void SwitchSound()
    {
        // Any positive volume becomes 0, and 0 becomes 1; a volume of 0.4 toggled twice ends at 1,
        // not 0.4.
        AudioController.SoundVolume = AudioController.SoundVolume > 0 ? 0 : 1;
        CheckAudio();
    }

    public void SwitchMusic()
    {
        AudioController.MusicVolume = AudioController.MusicVolume > 0 ? 0 : 1; 
        CheckAudio();
    }

    private void InitSensitivity(bool state)
    {
        if (m_LookSlider != null)
        {
            // Clearing runtime listeners first keeps repeated calls from stacking duplicate
            // handlers.
            m_LookSlider.onValueChanged.RemoveAllListeners();
        }

        if (m_LookAttackSlider != null)
        {
            m_LookAttackSlider.onValueChanged.RemoveAllListeners();
        }

        // With false the method only unsubscribes.
        if (!state) { return; }

        if (m_LookSlider != null)
        {
            m_LookSlider.onValueChanged.AddListener(OnLookSliderChange);
        }

        if (m_LookAttackSlider != null)
        {
            m_LookAttackSlider.onValueChanged.AddListener(OnLookAttackSliderChange);
        }
    }

    private void CheckSensitivity()
    {
        if (m_LookSlider != null)
        {
            FloatValue min, max;
            LookSensitivity.GetLookInfo(out min, out max);

            // Example: min {Min 1, Max 3, Value 2} and max {Min 3, Max 7, Value 4} give a range of
            // 2..5 and a value of 3. The bounds are set before the value so the Slider clamps
            // against the new range. On later refreshes the listeners are already attached, so a
            // changed value here fires onValueChanged and writes the average back to both axes.
            m_LookSlider.minValue = (min.Min + max.Min) * .5f;
            m_LookSlider.maxValue = (min.Max + max.Max) * .5f;
            m_LookSlider.value = (min.Value + max.Value) * .5f;
        }

        if (m_LookAttackSlider != null)
        {
            FloatValue min, max;
            LookSensitivity.GetLookAttackInfo(out min, out max);

            m_LookAttackSlider.minValue = (min.Min + max.Min) * .5f;
            m_LookAttackSlider.maxValue = (min.Max + max.Max) * .5f;
            m_LookAttackSlider.value = (min.Value + max.Value) * .5f;
        }
    }

    /// <summary>
    /// use only subscribe
    /// </summary>
    private void OnLookSliderChange(float value)
    {
        // One slider drives both axes with the same value.
        LookSensitivity.LookX = LookSensitivity.LookY = value;
    }
    
    /// <summary>
    /// use only subscribe
    /// </summary>
    private void OnLookAttackSliderChange(float value)
    {
        LookSensitivity.LookAttackX = LookSensitivity.LookAttackY = value;
    }

    #endregion

    #region PRIVATE DATA

    [SerializeField]
    private Slider m_LookSlider;
    [SerializeField]
    private Slider m_LookAttackSlider;

    #endregion
}
