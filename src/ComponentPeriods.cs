/*
 * Measures elapsed time from a start moment and steps through a Periods sequence built from the
 * serialized thresholds. Each frame, Update checks whether the current period's upper bound has
 * been reached. If so, it marks that period complete and then either moves to the next period or
 * disables the component after the last one, raising EndPeriod with the period that just ended.
 * Restart re-enables the component, takes a new start time, clears every completion flag and
 * rewinds to the first period. The clock is scaled or unscaled game time, chosen by m_UnscaleTime.
 */
using UnityEngine;

public class ComponentPeriods : MonoBehaviour
{
	#region STRUCT

	public struct Args
	{
		private bool IsLast;
		private PeriodTimer Period;

		public Args(PeriodTimer period, bool last)
		{
			Period = period;
			IsLast = last;
		}

		public string GetPeriodString(bool islast)
		{
			// The "More N sec" text is used only when the caller passes true, this was the last
			// period and that period has completed; otherwise the range text is returned.
			return islast && IsLast && Period.Complete ?
				Period.GetOverMessage() : Period.GetMessage();
		}
	}

	#endregion

	#region EVENTS

	public event MonoBehaviourEventHandler<Args> EndPeriod;

	#endregion

	#region PUBLIC METHODS

	public string GetCurrentPeriodString()
	{
		PeriodTimer period = m_Periods.GetCurrent();

		return m_Periods.CurrentIsLast() && period.Complete ?
			 period.GetOverMessage() :
			 period.GetMessage();
	}

	public bool Active
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void Restart(bool unscaleTime)
	{
		m_UnscaleTime = unscaleTime;
		Restart();
	}

	public void Restart()
	{
		Active = true;
		m_StartTime = m_UnscaleTime ? Time.unscaledTime : Time.time;
		m_Periods.ResetComplete();
		m_Periods.SetCurrent(0);
	}

	#endregion

	#region PRIVATE METHODS

	private void CallEndPeriod(PeriodTimer period, bool last)
	{
		if (EndPeriod != null)
		{
			Args arg = new Args(period, last);

			EndPeriod(this, arg);
		}		
	}

	#endregion

	#region PRIVATE DATA

	[SerializeField]
	private float[] m_Timers;
	[SerializeField]
	private bool m_UnscaleTime;

	private Periods m_Periods;
	private float m_StartTime;

	#endregion

	#region  UNITY METHODS

	private void Awake()
	{
		m_Periods = new Periods(m_Timers);
		m_StartTime = m_UnscaleTime ? Time.unscaledTime : Time.time;
	}

	private void Update()
	{
		float time = (m_UnscaleTime ? Time.unscaledTime : Time.time) - m_StartTime;
		PeriodTimer period = m_Periods.GetCurrent();

		// Only one period is closed per frame, so if elapsed time jumps past several thresholds,
		// the later periods end on the following frames.
		if (time >= period.TO)
		{
			period.Complete = true;

			bool l = m_Periods.CurrentIsLast();

			if (l)
			{
				Active = false;
			}
			else
			{
				m_Periods.SetNext();
			}

			// Raised after SetNext, so handlers receive the period that ended, while GetCurrent
			// already returns the next one.
			CallEndPeriod(period, l);
		}
	}

	#endregion
}
