/*
 * Fills one legend row with an icon and a label and toggles the row's GameObject. Either UI
 * reference may be unassigned, and that part is then left untouched.
 */
using UnityEngine.UI;
using UnityEngine;

public class MapLegendCell : MonoBehaviour
{
    [SerializeField] private Image m_Icon;
    [SerializeField] private Text m_Label;

    public void SetInfo(Sprite icon, string label)
    {
        if(m_Icon != null)
        {
            m_Icon.sprite = icon;
        }
        if(m_Label != null)
        {
            m_Label.text = label;
        }
    }

    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }
}
