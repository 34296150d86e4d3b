/*
 * Toggles an offer panel, updating its accept label and extra objects only when showing.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIOffer : MonoBehaviour
{
    [SerializeField]
    private GameObject m_AdditionalObjects;
    [SerializeField]
    private Text       m_ButtonAcceptText;
    public void Active(bool state, string buttonAcceptText, bool additionalObjects = false)
    {
        if (state)
        {
            // Unassigned references are skipped; when hiding, the label and extras stay as they
            // were.
            if (m_AdditionalObjects)
                m_AdditionalObjects.SetActive(additionalObjects);
            if (m_ButtonAcceptText)
                m_ButtonAcceptText.text = buttonAcceptText;
        }
        gameObject.SetActive(state);
    }
}
