/*
 * Shows a star level on a row of icons: the first value icons get the on sprite and the rest get
 * the off sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class FMStarLevelGUI : MonoBehaviour
{
    [SerializeField] Image[] m_Icons;

    [Header("Sprites for on/off")]
    [SerializeField] Sprite m_OnSprite;
    [SerializeField] Sprite m_OffSprite;

    public void SetLevel(int value)
    {
        for (int i = 0; i < value; i++)
        {
            m_Icons[i].sprite = m_OnSprite;
        }

        // With five icons and value 3, icons 0 to 2 are on and 3 to 4 are off.
        for (int i = value; i < m_Icons.Length; i++)
        {
            m_Icons[i].sprite = m_OffSprite;
        }
    }
}
