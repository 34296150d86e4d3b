/*
 * Makes TabButtons behave as one group: each press closes the other tabs, and enabling the group
 * selects the first tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonsControl : IPanelElementUI
{
	[Header("Buttons")]
	public TabButton[] TabButtons;
	private TabButton tmpBtn;
	public Image Back;

	private int count;

	private void Awake()
	{
		Signing();
	}

	private void OnEnable()
	{
		if (count != 0)
		{
			TabButtons[0].OnClick();
			// Back is hidden for the first tab; if that tab is already on, OnClick does nothing
			// but Back is still hidden.
			if ((bool)Back)
				Back.enabled = false;
		}
	}

	private void Signing()
	{
		count = TabButtons.Length;
		for (int i = 0; i < count; i++)
		{
			TabButtons[i].ButtonPressed += CheckPanels;
		}
	}

	public void OnClickButtonReload()
	{
		GameController.RESTART();
	}

	private void CheckPanels(TabButton sender)
	{
		for (int i = 0; i < count; i++)
		{
			tmpBtn = TabButtons[i];
			if (sender != tmpBtn)
			{
				tmpBtn.ClosePanel();
                continue;
			}
			if ((bool)Back)
				Back.enabled = (i != 0);
		}
	}
}
