/*
 * HUD panel for health and armor packages. It copies PackagesControl counts into labels, dims
 * empty entries along with their buttons, and turns button presses into package use. Subscriptions
 * are added in SetEnable and removed in SetDisable. InitStart also registers a global key handler
 * that can block the panel, and Active honours that block through BlockButtonsConditions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPanelPackage: FreeMonoBehaviourTemplate
{
    [Serializable]
    public class PackageContainer
    {
        public GameObject GO;
        public Text CountText;
        public Image IconImage;

        /// <summary>
        /// Index 0 is the enabled look and index 1 the dimmed look.
        /// </summary>
        private Color[] m_ImageColors = { Color.white, new Color(1, 1, 1, 0.25F)};
        private Color[] m_TextColors = { Color.white, new Color(1, 1, 1, 0.5625F)};

        public bool SetElementEnabled(bool state)
        {
            var colorIndex = state? 0: 1;

            // The text colour shows whether anything changed, and the return value tells OnChange
            // to update the button's clickable state only on a real switch.
            if (CountText.color == m_TextColors[colorIndex]) return false;

            CountText.color = m_TextColors[colorIndex];
            IconImage.color = m_ImageColors[colorIndex];

            return true;
        }
    }

    public const string ActiveButtonsKey = "PackageButtonsActivity";

    private PackagesControl pc;

    public UIPointerDownUpElements Buttons;

    public PackageContainer[] Elements;

    public Func<bool> BlockButtonsConditions;

    private bool m_GlobalBlockCondition = false;

    protected override void InitStart()
    {
        pc = MonoSingleton<PackagesControl>.I;

        BlockButtonsConditions += BlockCondition;

        GlobalRegisteredEvents.Register(ActiveButtonsKey, SetActiveButtons, 0, false);

        SetEnable();
    }

    protected override void SetDisable()
    {
        Buttons.Callback -= OnClickButtons;
        pc.Change -= OnChange;
    }

    protected override void SetEnable()
    {
        Buttons.Callback += OnClickButtons;
        pc.Change += OnChange;

        // Reads the current counts for ids 0 and 1 so the labels are right as soon as the panel is
        // enabled; count is reused by ref.
        var count = 0;
        pc.GetData(0, ref count);
        OnChange(0, count);

        pc.GetData(1, ref count);
        OnChange(1, count);
    }

    public void Active(bool state)
    {
        // When the block conditions report true, the show or hide request is dropped.
        if (BlockButtonsConditions != null && BlockButtonsConditions.AndFuncInvoke()) return;
        else InnerActive(state);
    }

    private void InnerActive(bool state)
    {
        if (gameObject.activeSelf != state) gameObject.SetActive(state);
    }

    void OnChange(int id, int count)
    {
        // Ids beyond Elements are ignored; 0 is health and 1 is armor, as in OnClickButtons.
        if (id >= Elements.Length) return;
        Elements[id].CountText.text = count.ToString();

        if(Elements[id].SetElementEnabled(count>0))
        Buttons.ActiveClickable(id, count>0);
    }

    private void OnClickButtons(int id, bool state)
    {
        if (state) return;

        switch(id)
        {
            case 0: pc.UseHealthPackage(); break;
            case 1: pc.UseArmorPackage(); break;
        }
    }

    /// <summary>
    /// State 0 sets the block and hides the panel, and any other value clears it and shows the
    /// panel. Visibility changes only when the player has no vehicle, because OnActivityCar in
    /// UIGamePanel controls this panel while in one.
    /// </summary>
    private void SetActiveButtons(int state)
    {
        m_GlobalBlockCondition = (state == 0);

        if (MonoSingleton<PlayerController>.I.VehicleControl.GetVehicle() == null)
        {
            
            InnerActive(!(state == 0));
        }
    }

    private bool BlockCondition()
    {
        return m_GlobalBlockCondition;
    }
}
