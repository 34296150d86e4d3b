/*
 * Number label that counts towards a new value in steps on unscaled time instead of jumping to it.
 * Set records the target, picks a power-of-ten step from the gap and starts ChangeCash. ChangeCash
 * adds the step, shows the result, shrinks the step as the gap closes and waits Speed seconds
 * between updates. Turning the effect off, or disabling the object mid-count, shows the target at
 * once.
 */
using System.Collections;
using UnityEngine;

public class UILabelWithIncrementEffect : UILabel
{
	private enum TypeStep
	{
		ONES = 1,
		DECIMAL = 10,
		HUNDREDS = 100,
		THOUSANDS = 1000,
		TENTHOUSANDS = 10000,
		ONEHUNDREDTHOUSAND = 100000,
		MILLIONS = 1000000
	}

	[SerializeField]
	private float speed = 0.1f;

	private int current;

	private int target;

	private int step;

	private WaitForSecondsRealtime yi;

	private GameObject m_GO;

	public bool UseEffect = true;

	private bool isEnd = true;

	public float Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
			// The wait object is cached, so every step of the coroutine reuses it.
			yi = new WaitForSecondsRealtime(speed);
		}
	}

	public override void Set(int value)
	{
		target = value;
		if (!UseEffect)
		{
			current = target;
			base.Set(target);
			return;
		}
		int newStep = CalculateStep(target - current);
		if (target - current < 0)
		{
			newStep *= -1;
		}
		// A larger step replaces the running one, so a big new gap speeds up a count already in
		// progress. A new coroutine starts only when none is running.
		if (Mathf.Abs(newStep) > Mathf.Abs(step))
		{
			step = newStep;
		}
		if (isEnd && step != 0)
		{
			// Coroutines cannot start on an inactive object, so in that case the target is shown
			// directly.
			if (base.isActiveAndEnabled && m_GO.activeInHierarchy)
			{
				StartCoroutine(ChangeCash());
			}
			else
			{
				current = target;
				step = 0;
				base.Set(target);
			}
		}
	}

	protected override void InitAwake()
	{
		base.InitAwake();
		Speed = speed;
		m_GO = base.gameObject;
	}

	private void OnActive(int status)
	{
		// Status 1 leaves a running count alone. Any other value drops the step and stops the
		// coroutine without updating the label.
		switch (status)
		{
		case 1:
			break;
		default:
			step = 0;
			isEnd = true;
			StopAllCoroutines();
			break;
		}
	}

	private void OnDisable()
	{
		if (!isEnd)
		{
			step = 0;
			current = target;
			isEnd = true;
			base.Set(target);
		}
	}

	/// <summary>
	/// Returns a power of ten no larger than the absolute gap. For example, a gap of 250 gives 100,
	/// a gap of 7 gives 1, and 0 gives 0.
	/// </summary>
	private int CalculateStep(int value)
	{
		if (value < 0)
		{
			value = -value;
		}
		if (value >= 1000000)
		{
			return 1000000;
		}
		if (value >= 100000)
		{
			return 100000;
		}
		if (value >= 1000)
		{
			return 1000;
		}
		if (value >= 100)
		{
			return 100;
		}
		if (value >= 10)
		{
			return 10;
		}
		if (value >= 1)
		{
			return 1;
		}
		return 0;
	}

	private IEnumerator ChangeCash()
	{
		isEnd = false;
		// Counting from 0 to 250 shows 100, 200, 210, 220, 230 and 240. The loop then ends because
		// 240 + 10 is not below 250, and the lines after it show 250.
		while ((step > 0 && current + step < target) || (step < 0 && current + step > target))
		{
			current += step;
			base.Set(current);
			step = CalculateStep(target - current) * ((target < current) ? (-1) : 1);
			yield return yi;
		}
		current = target;
		base.Set(current);
		isEnd = true;
		step = 0;
	}
}
