/*
 * Extends Periods with a lookup from a time value to display text. The last period gives its "More
 * N sec" text and other periods give their range. An empty string is returned when no period
 * contains the time.
 */
using UnityEngine;

/// <summary>
/// Work wiith Float Timers
/// </summary>
public class ImprovedPeriods : Periods
{
	#region PUBLIC METHODS

	public ImprovedPeriods(float[] _timers) : base(_timers)
	{
		
	}

	public string GetPeriodStringByTime(float _time)
	{
		PeriodTimer period;

		bool found = GetPeriodByTime(_time, out period);

		if (found)
		{
			return IsLast(period) ? period.GetOverMessage() : period.GetMessage();
		}
		else
		{
			return string.Empty;
		}
	}

	#endregion

	#region PRIVATE METHODS

	private bool IsLast(PeriodTimer period)
	{
		// The period is compared by reference with the last entry; this is false when there are no
		// periods.
		return m_Periods.Length > 0 ? GetLastPeriod() == period : false;
	}

	#endregion
}
