/*
 * Shows a short message panel as plain text or as text with an icon, enabling the matching Text
 * and Image before activating its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIMessageForUser: MonoBehaviour
{
    [Header("UI")]
    public Text OnlyMessage;
    [Header("UI")]
    public Text MessageWithIcon;
    public Image Icon;
    public GameObject PanelObject;
    public UIPointerDownUpElements Button;

    private bool __isInit;
    private bool isActive;
    public void Active(bool state)
    {
        // The __isInit flag makes the first call apply SetActive even when the state matches the
        // default false.
        if (isActive == state && __isInit)
            return;
        __isInit = true;
        isActive = state;
        gameObject.SetActive(state);
    }

    public void SetParameters(string panelText, TypeMessageForUser type = TypeMessageForUser.Message)
    {
        OnlyMessage.enabled = type == TypeMessageForUser.Message;
        MessageWithIcon.enabled = type == TypeMessageForUser.MessageWithIcon; ;
        Icon.enabled = type == TypeMessageForUser.MessageWithIcon; ;

        // Any other type leaves both texts disabled and unchanged, but the panel is still shown.
        switch (type)
        {
            case TypeMessageForUser.Message:
                OnlyMessage.text = panelText;
                break;
            case TypeMessageForUser.MessageWithIcon:
                MessageWithIcon.text = panelText;
                break;
        }

        Active(true);
    }
}
