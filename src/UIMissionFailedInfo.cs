/*
 * Mission-failed panel with an optional reason text.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMissionFailedInfo : IPanelElementUI
{
    public Text FailedText;

    public void Set(string text)
    {
        // The assignment sits inside the condition, so the text is enabled and set only when it is
        // non-empty.
        if (FailedText.enabled = !string.IsNullOrEmpty(text))
        {
            FailedText.text = text;
        }

        Active(true);
    }
}
