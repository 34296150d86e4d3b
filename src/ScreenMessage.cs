/*
 * Shows a single UI Text tooltip through static methods that forward to the singleton instance
 * only when Can is true. On awake, the Text is found among the children if it was not assigned,
 * and the tooltip is hidden. Showing sets the text and activates the Text's GameObject; the timed
 * overload also starts a coroutine that hides it. Every frame, CheckDialog disables the Text
 * component while DialogViewer reports an open dialog and re-enables it afterwards. While a dialog
 * is open the tooltip stays active but is not drawn.
 */
using System.Collections;
using UnityEngine.UI;

public class ScreenMessage : MonoSingleton<ScreenMessage>
{
    #region SINGLTON

    protected override void OnAwake()
    {
        if (m_Tooltip == null)
        {
            // Passing true finds the Text even if its object starts inactive.
            m_Tooltip = GetComponentInChildren<Text>(true);
        }

        ActiveTooltip(false);
    }

    #endregion

    #region PRIVATE DATA

    [UnityEngine.SerializeField]
    private Text m_Tooltip;

    private void ActiveTooltip(bool state)
    {
        if(m_Tooltip)
        {
            m_Tooltip.gameObject.SetActive(state);
        }
    }

    private bool IsActiveTooltip
    {
        get
        {
            // Requires an active object and an enabled component, so GetMessage returns an empty
            // string while a dialog has disabled the Text.
            return m_Tooltip != null &&
                m_Tooltip.gameObject.activeSelf &&
                m_Tooltip.isActiveAndEnabled;
        }
    }

    #endregion

    #region PUBLIC METHODS

    public string GetMessageInner()
    {
        return IsActiveTooltip ? m_Tooltip.text : string.Empty;
    }

    public static string GetMessage()
    {
        return Can ? m_I.GetMessageInner() : string.Empty;
    }

    public static void Show(string msg)
    {
        if (Can)
        {
            m_I.ShowTooltip(msg);
        }
    }

    public static void Show(string msg, float duration)
    {
        if (Can)
        {
            m_I.ShowTooltip(msg, duration);
        }
    }

    public static void Show()
    {
        if (Can)
        {
            m_I.ShowTooltip();
        }
    }

    public static void Hide()
	{
        if (Can)
        {
			m_I.HideTooltip();
        }
	}

	public void ShowTooltip(string newTooltip, float duration)
	{
		ShowTooltip(newTooltip);
		// Each call starts its own coroutine and earlier ones keep running, so an older timer
		// still hides whatever text is showing when it expires.
		StartCoroutine(HideToolTip(duration));
	}

	public void ShowTooltip(string newTooltip)
    {
        // Null or empty text is ignored, leaving the current tooltip unchanged.
        if(string.IsNullOrEmpty(newTooltip))
        {
            return;
        }

        if (!m_Tooltip)
        {
            m_Tooltip = GetComponent<Text>();
        }

        if (m_Tooltip)
        {
            m_Tooltip.text = newTooltip;
            ActiveTooltip(true);
            // Applies the dialog state at once instead of waiting for the next Update.
            CheckDialog();
        }
    }

    private IEnumerator HideToolTip(float delay)
	{
		// A zero or negative delay hides the tooltip in the same call.
		if (delay <= 0f)
		{
			HideTooltip();
			yield break;
		}

		yield return new UnityEngine.WaitForSeconds(delay);
		HideTooltip();
	}

	public void ShowTooltip()
    {
        // Re-shows the existing text without changing it.
        ActiveTooltip(true);
    }

    public void HideTooltip()
    {
        ActiveTooltip(false);
    }

    #endregion

    #region UNITY METHODS

    private void Update()
    {
        CheckDialog();
    }

    private void CheckDialog()
    {
        if (m_Tooltip && DialogViewer.I)
        {
            if (DialogViewer.I.IsDialogShow)
            {
                if (m_Tooltip.enabled)
                {
                    m_Tooltip.enabled = false;
                }
            }
            else
            {
                if (!m_Tooltip.enabled)
                {
                    m_Tooltip.enabled = true;
                }
            }
        }
    }

    #endregion
}
