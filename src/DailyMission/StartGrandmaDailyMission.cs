/*
 * Offers the grandma daily mission when the player enters a trigger zone, either the serialized
 * one or one on this object. Entering opens the start-mission window, confirming instantiates the
 * "GrandmaDailyMission" resource prefab, and cancelling does nothing.
 */
using UnityEngine;

namespace DailyMission
{
	public class StartGrandmaDailyMission : MonoBehaviour
	{
		[SerializeField]
		private TriggerZone m_GrandmaTriggerZone;

		private void Start()
		{
			if (m_GrandmaTriggerZone == null)
			{
				m_GrandmaTriggerZone = GetComponent<TriggerZone>();
			}

			if (m_GrandmaTriggerZone == null)
			{
				// Without a zone nothing is subscribed, and OnDestroy's null check then skips the
				// unsubscribe.
				return;
			}

			m_GrandmaTriggerZone.Enter += Enter;
		}

		private void OnDestroy()
		{
			if (m_GrandmaTriggerZone == null)
			{
				return;
			}

			m_GrandmaTriggerZone.Enter -= Enter;
		}

		private void Enter()
		{
			MonoSingleton<ControllerStartMission>.I.ShowWindow(false, "GrandmaDaily", OnConfirm, OnCancel);
		}

		private void OnConfirm()
		{
			Instantiate(Resources.Load("GrandmaDailyMission"));
		}

		private void OnCancel()
		{

		}
	}
}
