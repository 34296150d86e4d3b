/*
 * Switches a crosshair Image between an on sprite and an off sprite, and can hide the Image
 * entirely.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAimChange : MonoBehaviour
{
    [SerializeField]
    private Sprite m_AimOff;
    [SerializeField]
    private Sprite m_AimOn;

    private Image m_AimImage;

    private bool m_CurrentState;

    private void Awake()
    {
        m_AimImage = GetComponent<Image>();
    }

    public void SetAim(bool aimOn)
    {
        // m_CurrentState starts false, so a first SetAim(false) leaves the Image's initial sprite
        // in place.
        if (m_CurrentState == aimOn)
        {
            return;
        }
        m_AimImage.sprite = aimOn ? m_AimOn : m_AimOff;
        m_CurrentState = aimOn;
    }

    public void EnableAim(bool state)
    {
        m_AimImage.enabled = state;
    }
}
