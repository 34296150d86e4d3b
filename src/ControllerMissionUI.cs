/*
 * Shows one mission result panel at a time (completed, failed or canceled) and hides them all five
 * seconds after a panel is shown. Awake gives each panel its array index as ID and hides it. While
 * this component is enabled, each panel's OnActive event reaches OnActivity, which hides the other
 * panels and restarts a timer that calls Deactive. The timer handle is kept in num, with -1
 * meaning none.
 */
using UnityEngine;

public class ControllerMissionUI : MonoBehaviour
{
	public UIMissionCompletedInfo Completed;

	public UIMissionFailedInfo Failed;

	public UIMissionCanceledInfo Canceled;

	private IPanelElementUI[] elements;

	private int num = -1;

	public void Deactive()
	{
		if (num != -1)
		{
			num = TimerController.StaticStopTimer(num);
		}
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i] != null)
			{
				elements[i].Active(false);
			}
		}
	}

	private void Awake()
	{
		// Array order fixes the IDs: Completed is 0, Failed is 1 and Canceled is 2.
		elements = new IPanelElementUI[3] { Completed, Failed, Canceled };
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i] != null)
			{
				elements[i].ID = i;
			}
		}
		if ((bool)Completed)
		{
			Completed.Active(false);
		}
		if ((bool)Failed)
		{
			Failed.Active(false);
		}
		if ((bool)Canceled)
		{
			Canceled.Active(false);
		}
	}

	private void OnEnable()
	{
		if ((bool)Completed)
		{
			Completed.OnActive += OnActivity;
		}
		if ((bool)Failed)
		{
			Failed.OnActive += OnActivity;
		}
		if ((bool)Canceled)
		{
			Canceled.OnActive += OnActivity;
		}
	}

	private void OnDisable()
	{
		if ((bool)Completed)
		{
			Completed.OnActive -= OnActivity;
		}
		if ((bool)Failed)
		{
			Failed.OnActive -= OnActivity;
		}
		if ((bool)Canceled)
		{
			Canceled.OnActive -= OnActivity;
		}
	}

	private void OnActivity(int id, bool status)
	{
		// Hide events are ignored, so a panel hiding itself neither restarts the timer nor touches
		// the others.
		if (!status)
		{
			return;
		}
		for (int i = 0; i < elements.Length; i++)
		{
			IPanelElementUI element = elements[i];
			if (element != null && element.ID != id)
			{
				element.Active(false);
			}
		}
		num = TimerController.StaticUpdateTimer(num, 5f, Deactive, true, true);
	}
}
