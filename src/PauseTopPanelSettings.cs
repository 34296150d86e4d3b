/*
 * Keeps the pause panel's money label tied to the player's currency while enabled, and toggles or
 * tints the two exit button images together.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseTopPanelSettings : MonoBehaviour
{
    [SerializeField]
    private UILabelWithIncrementEffect m_Money = default;

    public UIPointerDownUpElements m_ExitButton;
    [SerializeField]
    private Image m_ExitButtonBase;
    [SerializeField]
    private Image m_ExitButtonIcon;

    private void OnEnable()
    {
        MonoSingleton<PlayerController>.I.ControlCurrency.ChangeMoney += m_Money.Set;
        // The current balance is set with UseEffect off so it appears at once; later changes
        // arrive through ChangeMoney with UseEffect on.
        m_Money.UseEffect = false;
        m_Money.Set(MonoSingleton<PlayerController>.I.ControlCurrency.Money);
        m_Money.UseEffect = true;
    }

    private void OnDisable()
    {
        // The handler is removed only when Can is true.
        if (MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.ChangeMoney -= m_Money.Set;
        }
    }

    public void SetActiveExitButton(bool state)
    {
        m_ExitButtonIcon.enabled = m_ExitButtonBase.enabled = state;
    }

    public void SetColorForButton(Color clr)
    {
        m_ExitButtonBase.color = clr;
        m_ExitButtonIcon.color = clr;
    }
}
