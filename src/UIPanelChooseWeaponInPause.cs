/*
 * Pause panel of weapon buttons keyed by subtype: it redraws one button from ChooseWeaponData,
 * moves the highlight, and turns a button click into the ChooseWeapon event with the subtype as an
 * int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChooseWeaponInPause : IPanelElementUI
{
    private Dictionary<int, UIButtonChooseWeapon> ButtonsChooseWeaponPanels;

    public event Action<int> ChooseWeapon;

    /// <summary>
    /// A button is clickable only when both active and available; inactive ones are hidden and keep
    /// their old label, highlight and alpha.
    /// </summary>
    private void Set(UIButtonChooseWeapon but, ChooseWeaponData data)
    {
        but.ActiveClickable(data.StatusActive && data.StatusAvailable);

        but.Active(data.StatusActive);

        if (data.StatusActive)
        {
            but.Set(data.IsLabel, data.IsCurrent, data.Description);

            but.AlphaActive(data.StatusAvailable);
        }
    }

    public void UpdateUIOneWeapon(ChooseWeaponData data)
    {
        UIButtonChooseWeapon but;
        if (ButtonsChooseWeaponPanels.TryGetValue((int)data.SubType, out but))
        {
            Set(but, data);
        }
    }

    private void OnClickButton(UIButtonChooseWeapon but)
    {
        if (ChooseWeapon != null)
        {
            ChooseWeapon((int)but.TypeButton);
        }
    }

    public void SetChoosedButton(int subtype, bool state)
    {
        UIButtonChooseWeapon but;
        if (ButtonsChooseWeaponPanels.TryGetValue(subtype, out but))
        {
            but.SetImage(state);
        }
    }

    /// <summary>
    /// Inactive children are included; when two buttons share a subtype the first found wins and
    /// the other is neither stored nor listened to, and subtypes with no button are ignored by the
    /// update methods.
    /// </summary>
    void Awake()
    {
        UIButtonChooseWeapon[] buttons = GetComponentsInChildren<UIButtonChooseWeapon>(true);

        ButtonsChooseWeaponPanels = new Dictionary<int, UIButtonChooseWeapon>(buttons.Length);

        int id;

        for (int i = 0; i < buttons.Length; i++)
        {
            id = (int)buttons[i].TypeButton; 

            if (!ButtonsChooseWeaponPanels.ContainsKey(id))
            {
                ButtonsChooseWeaponPanels.Add(id, buttons[i]);

                buttons[i].ClickEvent += OnClickButton;
            }
        }
    }
}
