/*
 * Simple text popup: Set shows the text (hidden when empty) along with the GameObject, and Active
 * toggles both and always clears the text.
 */
using UnityEngine;
using UnityEngine.UI;
    
public class UIPanelMiniDialog : MonoBehaviour
{
    public Text Text;

    public void Set(string text)
    {
        Text.enabled = !string.IsNullOrEmpty(text);
        Text.text = text;
        gameObject.SetActive(true);
    }

    public void Active(bool state)
    {
        gameObject.SetActive(state);
        Text.enabled = state;
        Text.text = string.Empty;
    }
}
