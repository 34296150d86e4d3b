/*
 * Static events that connect UI button presses to gameplay listeners. Each OnClick method raises
 * its event only when something is subscribed. Because the events are static, destroying any
 * instance clears every listener for all users.
 */
using System;
using UnityEngine;

public class UserInterfaceCallback : MonoBehaviour
{
    public static event Action ClickJump;
    public static event Action ClickCrouch;
    public static event Action ClickAim;
    public static event Action ClickReload;
    public static event Action ChooseGun;
    public static event Action ClickButtonCar;
    public static event Action SkipCutscene;
    public static event Action<bool> ClickAttack;

    public static void OnClickSkipCutscene()
    {
        if (SkipCutscene != null)
            SkipCutscene();
    }

    /// <summary>
    /// Passes the button state straight to listeners.
    /// </summary>
    public static void OnClickAttack(bool state)
    {
        if (ClickAttack != null)
            ClickAttack(state);
    }

    public static void OnClickReload()
    {
        if(ClickReload != null)
            ClickReload();
    }

    public static void OnClickJump()
    {
        if (ClickJump != null)
            ClickJump();
    }

    public static void OnClickCrouch()
    {
        if (ClickCrouch != null)
            ClickCrouch();
    }

    public static void OnClickAim()
    {
        if (ClickAim != null)
            ClickAim();
    }

    public static void OnClickButtonCar()
    {
        if (ClickButtonCar != null)
            ClickButtonCar();
    }

    /// <summary>
    /// Listeners that outlive this object would otherwise stay attached to the static events.
    /// </summary>
    private void OnDestroy()
    {
        ClickAttack = null;
        ClickButtonCar = null;
        ClickReload = null;
        ChooseGun = null;
        ClickAim = null;
        ClickCrouch = null;
        ClickJump = null;
        SkipCutscene = null;
    }
}
