using UnityEngine;

/// <summary>
/// Pause-menu panel opened when gems run short: it shows the player's gems while open and closes on
/// its close button.
/// </summary>
public class UIGemsPanel : IPanelElementUI
{
    public UILabel Gems;
    public UIPointerDownUpElements CloseButton;

    private void Awake()
    {
        if (CloseButton) CloseButton.Callback += OnClickClose;
    }

    private void OnEnable()
    {
        if (!MonoSingleton<PlayerController>.Can) return;
        MonoSingleton<PlayerController>.I.ControlCurrency.ChangeGems += OnChangeGems;
        OnChangeGems(MonoSingleton<PlayerController>.I.ControlCurrency.Gems);
    }

    private void OnDisable()
    {
        if (MonoSingleton<PlayerController>.Can) MonoSingleton<PlayerController>.I.ControlCurrency.ChangeGems -= OnChangeGems;
    }

    private void OnChangeGems(int count)
    {
        if (Gems) Gems.Set(count);
    }

    private void OnClickClose(int id, bool state)
    {
        // Acts on release only, as the other panels do.
        if (state) return;
        Active(false);
    }
}
