/*
 * Panel element that shows a text and an optional icon, hiding each one when it is empty or null,
 * and then activates itself through the base Active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMacroDialog: IPanelElementUI
{
    public UIPointerDownUpElements SkipButton;

    public Image Icon;
    public Text Text;

    public void Set(string text, Sprite sprite = null)
    {
        Text.enabled = !string.IsNullOrEmpty(text);
        Text.text = text;

        Icon.enabled = sprite != null;
        Icon.sprite = sprite;

        Active(true);
    }
}
