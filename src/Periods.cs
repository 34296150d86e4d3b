/*
 * Builds ordered, back-to-back time ranges from an array of thresholds and tracks a current index
 * into them. The constructor drops duplicates and negative values, sorts the rest, starts the
 * first range at 0 and starts each later range at the previous threshold. Index access is clamped
 * to the valid range, and -1 stands for "no periods".
 */
using UnityEngine;
using System;

public class Periods
{
	#region PROTECTED METODS

	protected PeriodTimer[] m_Periods;

	#endregion

	#region PRIVATE DATA

	private int m_Current;

	#endregion

	#region PUBLIC METHODS

	public Periods()
	{
		
	}

	public Periods(float[] timers)
	{
		// Stays -1 when input is null or empty; in that case m_Periods is also left unset.
		m_Current = -1;

		if (timers == null || timers.Length == 0)
		{
			Debug.LogError(GetType() + "error: Bad data in constructor");
			return;
		}

		for (int i = 0; i < timers.Length; i++)
		{
			if (timers[i] < 0) { continue; }

			for (int k = i + 1; k < timers.Length; k++)
			{
				if (timers[k] < 0) { continue; }

				if (timers[i] == timers[k])
				{
					// Duplicates are marked -1 so that after sorting they fall before the valid
					// values and are skipped. The caller's array is changed in place here and by
					// the sort below.
					timers[k] = -1;
				}
			}
		}

		// Example: {5, 2, 5, -1} becomes {5, 2, -1, -1}, which sorts to {-1, -1, 2, 5}, so index =
		// 2 and the ranges are 0-2 and 2-5.
		Array.Sort(timers);

		int index = -1;

		for (int i = 0; i < timers.Length; i++)
		{
			if (timers[i] >= 0)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			Debug.LogError("Все числа отрицательные");
			m_Periods = new PeriodTimer[0];
			return;
		}

		int periodCount = timers.Length - index;

		m_Periods = new PeriodTimer[periodCount];
		m_Periods[0] = new PeriodTimer { From = 0, TO = timers[index] };

		for (int i = index + 1; i < timers.Length; i++)
		{
			m_Periods[i - index] = new PeriodTimer { From = timers[i - 1], TO = timers[i] };
		}

		m_Current = 0;
	}

	public void ResetComplete()
	{
		for (int i = 0; i < m_Periods.Length; i++)
		{
			m_Periods[i].Complete = false;
		}
	}

	public bool GetPeriodByTime(float time, out PeriodTimer period)
	{
		bool found = false;
		period = null;

		for (int i = 0; i < m_Periods.Length; i++)
		{
			if (m_Periods[i].CheckTimeIn(time))
			{
				period = m_Periods[i];
				found = true;
				break;
			}
		}

		return found;
	}

	public PeriodTimer GetCurrent()
	{
		return GetRightPeriod(GetRightValue(m_Current));
	}

	public void SetCurrent(int index)
	{
		m_Current = GetRightValue(index);
	}

	public PeriodTimer GetLastPeriod()
	{
		return GetRightPeriod(m_Periods.Length - 1);
	}

	public void SetNext()
	{
		m_Current = GetRightValue(m_Current + 1);
	}

	public PeriodTimer GetNext()
	{
		return GetRightPeriod(GetRightValue(m_Current + 1));
	}

	public PeriodTimer GetAny(int index)
	{
		return GetRightPeriod(GetRightValue(index));
	}

	public int Count
	{
		get { return m_Periods.Length; }
	}

	public int GetCurrentIndex()
	{
		return m_Current;
	}

	public bool CurrentIsLast()
	{
		// True only when the index is valid and no period follows; for example, with 3 periods an
		// index of 2 gives true.
		return m_Current == -1 || m_Current + 1 < m_Periods.Length ? false : true;
	}

	#endregion

	#region PRIVATE METHODS

	/// <summary>
	/// Example with 3 periods: 5 becomes 2 and -4 becomes 0. With 0 periods, any index gives -1.
	/// </summary>
	private int GetRightValue(int index)
	{
		int clamped = index;
		int length = m_Periods.Length;

		if (clamped >= length)
		{
			clamped = length - 1;
		}
		else if (clamped < 0)
		{
			clamped = length > 0 ? 0 : -1;
		}

		return clamped;
	}

	protected PeriodTimer GetRightPeriod(int index)
	{
		PeriodTimer period = null;

		// Returns null for an out-of-range index, including -1.
		if (index > -1 && index < m_Periods.Length)
		{
			period = m_Periods[index];
		}

		return period;
	}

	#endregion
}
