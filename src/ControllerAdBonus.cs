/*
 * Shows a yes/no dialog offering a bonus for watching an ad and reports the answer through a
 * callback. Start builds the dialog parameters once and SetBonus fills in text and image per
 * offer, so SetBonus needs Start to have run.
 */
using UnityEngine;

public class ControllerAdBonus : MonoBehaviour
{
	public static ControllerAdBonus I;
    System.Action<bool> local_callBack;
    UserMessages.UserDialogMessageParams adParams;

    void Awake()
    {
        I = this;
    }

    // Use this for initialization
    void Start()
    {
        adParams = new UserMessages.UserDialogMessageParams()
        {
            UIParams = new UserMessages.UserMessageUIParams()
            {
                acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch,
                accept = StaticData.RUL ? "Да" : "Yes",
                cancel = StaticData.RUL ? "Нет" : "No",
                isAccept = true,
                TypeCancel = TypeSpriteButton.Red
            },
            OnAccept = OnTakeBonus,
            OnCancel = OnClosePanelBonus
        };
    }

    public void SetBonus(string text, Sprite sprite, System.Action<bool> callback)
    {
        adParams.UIParams.mainSprite = sprite;
        adParams.UIParams.main = text;

        local_callBack = callback;

        // When no ad can be shown, the dialog is skipped and the callback gets false at once.
        if (AdGenerator.Static_CanShowAnyAD(true, -1))
        {
            ManagerUserMessages.SetMessage(adParams);
        }
        else
        {
            OnClosePanelBonus();
        }
    }

    /// <summary>
    /// The callback receives true before the ad is requested.
    /// </summary>
    void OnTakeBonus()
    {
        if (local_callBack != null)
        {
            local_callBack.Invoke(true);
        }

        AdGenerator.Static_ShowAnyAD(true, 1, null);
    }

    void OnClosePanelBonus()
    {
        if (local_callBack != null)
        {
            local_callBack.Invoke(false);
        }
    }
}
