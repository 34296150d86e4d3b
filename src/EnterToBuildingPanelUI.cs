/*
 * Declares a panel element that adds nothing to IPanelElementUI.
 */
using UnityEngine;
using UnityEngine.UI;


public class EnterToBuildingPanelUI : IPanelElementUI
{
}
