/*
 * Shows a blocking message panel to the user and links it to application focus changes. SetMessage
 * enters a deep pause, remembers whether the mobile joystick was visible and hides it, then fills
 * the panel. When the panel's button reports false, the pause is lifted and a Focus event with
 * option 2 is raised. OnChangeFocus handles that event by closing the panel and restoring the
 * joystick. Losing focus shows a localized pause message in the same panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerMessageForUser : MonoBehaviour
{
    [SerializeField]
    UIMessageForUser UIMessagePanel;

    /// <summary>
    /// Single instance set in Awake; later copies remove this component and leave the first one in
    /// place.
    /// </summary>
    public static ControllerMessageForUser I;

    /// <summary>
    /// Two localized pause texts: index 0 is used when StaticData.RUL is true and index 1
    /// otherwise, so the array needs at least two entries.
    /// </summary>
    public string[] RusEng_AppPause;

    bool isLastPaused;
    bool focus;
    bool AdFocus;

    /// <summary>
    /// Joystick visibility saved before a message: -1 means nothing saved, 0 hidden, 1 shown. It is
    /// reset to -1 once restored, so a second Focus event does not show the joystick again.
    /// </summary>
    int m_JoystickState;

    public void SetMessage(string msg, TypeMessageForUser type = TypeMessageForUser.Message)
    {
        ControllerFocusApplication.Static_DeepPause();
        m_JoystickState = -1;
        if (MobileJoystick.I != null)
        {
            // Saved before hiding, so the later restore matches what the user had. Calling
            // SetMessage twice before closing would record the already-hidden state.
            m_JoystickState = MobileJoystick.I.IsShow ? 1 : 0;
            MobileJoystickHelper.Hide();
        }
        UIMessagePanel.SetParameters(msg, type);
    }

    void Awake()
    {
        if (I != null)
        {
            EditorDebugError.DublicateScript(GetType(), I.gameObject, gameObject, false);
            Destroy(this);
            return;
        }
        else
        {
            I = this;
        }
    }

    void Start()
    {
        UIMessagePanel.Button.Callback += OnClickButton;
        ControllerFocusApplication.ChangeFocus += OnChangeFocus;
    }

    void OnDestroy()
    {
        ControllerFocusApplication.ChangeFocus -= OnChangeFocus;
    }

    void OnChangeFocus(FocusState state, int options)
    {
        if (state == FocusState.UnFocus)
        {
            // Losing focus reuses the message panel for the pause text without touching the saved
            // joystick state.
            UIMessagePanel.SetParameters(StaticData.RUL ? RusEng_AppPause[0] : RusEng_AppPause[1], TypeMessageForUser.Message);
        }
        else if (state == FocusState.Focus)
        {
            // Options 1 and 2 are handled the same way: close the panel and show the joystick
            // again only if it was visible when SetMessage ran.
            if (options == 2)
            {
                UIMessagePanel.Active(false);
                if (MobileJoystick.I != null && m_JoystickState != -1)
                {
                    if (m_JoystickState == 1)
                    {
                        MobileJoystickHelper.Show();
                    }
                    m_JoystickState = -1;
                }
            }
            else if (options == 1)
            {
                UIMessagePanel.Active(false);
                if (MobileJoystick.I != null && m_JoystickState != -1)
                {
                    if (m_JoystickState == 1)
                    {
                        MobileJoystickHelper.Show();
                    }
                    m_JoystickState = -1;
                }
            }
        }
    }

    /// <summary>
    /// A false status is the closing action. It clears the deep pause, then raises Focus with
    /// option 2, and that event comes back into OnChangeFocus to hide the panel.
    /// </summary>
    void OnClickButton(int id, bool status)
    {
        if (!status)
        {
            ControllerFocusApplication.Static_UnDeepPause();
            ControllerFocusApplication.CallChangeFocus(FocusState.Focus, 2);
        }
    }
}
