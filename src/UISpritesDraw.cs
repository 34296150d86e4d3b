using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a count as a row of images: the first count images take the On sprite, the rest the Off
/// sprite; an image left without a sprite is hidden.
/// </summary>
public class UISpritesDraw : ActivityTemplate
{
    [SerializeField]
    private Image[] m_Images = new Image[0];
    [SerializeField]
    private Sprite m_On;
    [SerializeField]
    private Sprite m_Off;

    public void Set(int count)
    {
        for (int i = 0; i < m_Images.Length; i++)
        {
            var sprite = i < count ? m_On : m_Off;
            m_Images[i].sprite = sprite;
            m_Images[i].enabled = sprite != null;
        }
    }
}
