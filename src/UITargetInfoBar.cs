/*
 * A target's bar showing level, name and health, placed on screen by converting a world position
 * to screen coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITargetInfoBar : MonoBehaviour
{
    [SerializeField]
    private Text Level;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private UISlider Slider;

    private Transform TF;
    private GameObject GO;

    /// <summary>
    /// GO and TF are cached here, so SetActive, IsActive and SetPosition all need Awake to have
    /// run.
    /// </summary>
    private void Awake()
    {
        TF = transform;
        GO = gameObject;
    }

    public void SetActive(bool state)
    {
        // Calls SetActive only on a real change of state.
        if (IsActive != state)
        {
            GO.SetActive(state);
        }
    }

    public bool IsActive
    {
        get { return GO.activeSelf; }
    }

    public void Set(int level, string name, float health, float max)
    {
        Level.text = level.ToString();
        Name.text = name;
        SetHealth(health, max);
    }

    public void SetHealth(float value, float max)
    {
        Slider.Set(value, max);
    }

    public void SetPosition(Vector3 pos)
    {
        TF.position = CameraUtillity.MainWorldToScreenPoint(pos);
    }
}
