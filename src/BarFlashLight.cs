/*
 * Shows a set of flash objects for about 0.1 seconds each time the watched image's fill amount
 * goes down. Update compares the fill with last frame's value. A drop restarts the timer, and
 * DoTimer turns the flashes on at its first tick and off when it runs out. Flashes are also hidden
 * on Awake and OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarFlashLight : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private GameObject[] m_Flashes;

    private float m_Tmp = 1f;

    private bool needTimerTmp;

	private bool needTimer;

	private float timer;

	private void Awake()
	{
		ActiveFlash(false);
	}

	private void OnDisable()
	{
		ActiveFlash(false);
	}

	private void Update()
	{
		// Only a decrease counts: a fill rising from 0.4 to 0.5 gives a negative difference and
		// starts nothing.
		if (m_Tmp - m_Image.fillAmount > 1e-05f)
		{
			StartTimer(0.1f);
		}

		m_Tmp = m_Image.fillAmount;

		DoTimer();
	}

	private void StartTimer(float timerTime)
	{
		timer = timerTime;
		needTimer = true;
	}

	private void DoTimer()
	{
		if (needTimer)
		{
			// needTimerTmp trails needTimer, so the flashes turn on once per run; a drop during a
			// run only resets the remaining time.
			if (needTimer != needTimerTmp)
			{
				StartTimerAction();
				needTimerTmp = needTimer;
			}

			timer -= TimeManager.TimeDeltaTime;

			if (timer <= 0)
			{
				needTimer = false;
				EndTimerAction();
				needTimerTmp = needTimer;
			}
		}
	}
    #region Flashes

    void StartTimerAction()
	{
		ActiveFlash(true);
	}

	void EndTimerAction()
	{
		ActiveFlash(false);
	}

	void ActiveFlash(bool state)
	{
		foreach (var tmp in m_Flashes) tmp.SetActive(state);
	}

	#endregion Flashes
}
