/// <summary>
/// Holds one time range in seconds (From to TO) with a completion flag and formats it as text. Both
/// bounds are inclusive, so a time equal to a shared boundary matches both neighbouring ranges.
/// </summary>
public class PeriodTimer
{
	#region PUBLIC METHODS

	public bool CheckTimeIn(float time)
	{
		return time >= From && time <= TO;
	}

	public string GetMessage()
	{
		return From.ToString("0") + "-" + TO.ToString("0") + " sec";
	}

	public string GetOverMessage()
	{
		return "More " + TO.ToString("0") + " sec";
	}

	#endregion

	#region PUBLIC DATA

	public float From;
	public float TO;
	public bool Complete;

	#endregion
}
