/*
 * HUD panel that, on activation, subscribes its sliders and labels to the player's health, armor,
 * money and vehicle events and fills them with current values. Health and armor bars hide while
 * the player is in a vehicle, unless every BlockBarsConditions handler returns true. A globally
 * registered event under HealthAndArmorBarsActivityKey can also show or hide the bars, and its
 * last state feeds those conditions.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public sealed class InfoBar : ActivityTemplate
{
    public const string HealthAndArmorBarsActivityKey = "HealthAndArmorBarsActivity";
    /// <summary>
    /// we call condition in order AND
    /// </summary>
    public Func<bool> BlockBarsConditions;
    public UISlider HealthSlider;
    public UISlider ArmorSlider;
    public UILabel MoneyLabel;
    public UILabel GemsLabel;
    public UISpritesDraw PoliceStars;
    public UISlider ExpSlider;
    public Text LevelText;
    protected override void InitAwake()
    {
        base.InitAwake();

        Activity += OnActivity;
    }

    void OnChangeLevel(int prevLvl, int curLvl)
    {
        LevelText.text = curLvl.ToString();
    }

    void OnChangeExp(ExperienceArgs args)
    {
        SetExp(args.CurExp, args.ExpToLevel);
    }

    void SetExp(float curExp, float expToLevel)
    {
        // An expToLevel of -1 hides the experience slider; any other value shows it.
        bool visible = expToLevel != -1;
        ExpSlider.Active(visible);
        if (visible)
        {
            ExpSlider.Set(curExp, expToLevel);
        }
    }

    void OnActivityCar(bool state)
    {
        // Entering a vehicle (state true) asks to hide the bars, and leaving asks to show them.
        BlockBarsWithCondition(!state);
    }

    void BlockBarsWithCondition(bool state)
    {
        // When every condition returns true, the bars keep their current visibility.
        if (BlockBarsConditions == null || !BlockBarsConditions.AndFuncInvoke())
            BlockBars(state);
    }

    void BlockBars(bool state)
    {
        SetActiveHealth(state);
        SetActiveArmor(state);
    }

    void SetActiveHealth(bool state)
    {
        HealthSlider.gameObject.SetActive(state);
    }

    void SetActiveArmor(bool state)
    {
        ArmorSlider.gameObject.SetActive(state);
    }

    private bool m_RegisterActivityInEvents = false;
    private bool m_InnerActivityBlock = false;
    private void SetActiveBars(int state)
    {
        // State 0 sets the inner block and, when on foot, hides the bars; any other state clears
        // it and shows them. In a vehicle only the flag changes.
        m_InnerActivityBlock = state == 0;
        if (MonoSingleton<PlayerController>.I.VehicleControl.GetVehicle() == null)
            BlockBars(state != 0);
    }
    private bool InnerBlockActiveBars() { return m_InnerActivityBlock; }

    void OnActivity(object sender, ActiveEventArgs args)
    {
        var playerController = MonoSingleton<PlayerController>.I;

        // Handlers are removed first so repeated activations don't stack them; any status other
        // than 1 leaves them all unsubscribed.
        if (MonoSingleton<PlayerController>.Can)
        {
            playerController.ControlHealth.ChangeHealth -= HealthSlider.Set;
            playerController.ControlHealth.ChangeArmor -= ArmorSlider.Set;
            playerController.ControlCurrency.ChangeMoney -= MoneyLabel.Set;
            playerController.VehicleControl.ActivityVehicle -= OnActivityCar;

            if (args.Status == 1)
            {
                // The inner condition and the global event are hooked once per instance.
                if (!m_RegisterActivityInEvents)
                {
                    m_RegisterActivityInEvents = true;
                    this.BlockBarsConditions += this.InnerBlockActiveBars;
                    GlobalRegisteredEvents.Register(HealthAndArmorBarsActivityKey, this.SetActiveBars, 1);
                }
                playerController.ControlHealth.ChangeHealth += HealthSlider.Set;
                playerController.ControlHealth.ChangeArmor += ArmorSlider.Set;
                playerController.ControlCurrency.ChangeMoney += MoneyLabel.Set;
                playerController.VehicleControl.ActivityVehicle += OnActivityCar;
                
                HealthSlider.Set(playerController.ControlHealth.CurrentHealth, playerController.ControlHealth.MaxHealth);
                ArmorSlider.Set(playerController.ControlHealth.CurrentArmor, playerController.ControlHealth.MaxArmor);
                MoneyLabel.Set(playerController.ControlCurrency.Money);
                // Applies the current vehicle state right away instead of waiting for the next
                // vehicle event.
                OnActivityCar(playerController.VehicleControl.IsPlayerControlled());
            }
        }
    }
}
