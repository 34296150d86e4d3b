/*
 * Builds a grandma mission HUD with a health bar and a timer bar spawned in Awake. The health bar
 * starts full, and the timer starts empty and hidden until SetActiveTimer turns it on.
 */
using UnityEngine;
using PrilaVan;

namespace MissionUI
{
	public class GrandmaDailyUI : MonoBehaviour
	{
		[SerializeField] SpawnerForWaypoint m_HPSpawner;
		[SerializeField] SpawnerForWaypoint m_TimerSpawner;

		UIUniversalSliderBar m_HPBar;
		UIUniversalTextBar m_Timer;


		void Awake()
		{
			m_HPSpawner.Spawn();
			m_HPBar = m_HPSpawner.Get().GetComponent<UIUniversalSliderBar>();
			m_HPBar.SetValue(1f);

			m_TimerSpawner.Spawn();
			m_Timer = m_TimerSpawner.Get().GetComponent<UIUniversalTextBar>();
			m_Timer.SetValue(string.Empty);
			m_Timer.SetActive(false);

			// Icons are assigned only when the SpriteData singleton exists; otherwise the bars
			// keep whatever icon they already had.
			if (MonoSingleton<SpriteData>.I != null)
			{
				m_HPBar.SetIcon(MonoSingleton<SpriteData>.I.BlackUIIcons.GetSpriteByName("Health"));
				m_Timer.SetIcon(MonoSingleton<SpriteData>.I.BlackUIIcons.GetSpriteByName("Timer"));
			}
		}

		public void SetHP(float value)
		{
			m_HPBar.SetValue(value);
		}

		public void SetTime(float time)
		{
			m_Timer.SetValue(UIUniversalUtilities.GetStringTime(time));
		}

		public void SetActiveTimer(bool state)
		{
			m_Timer.SetActive(state);
		}

		public void DestroyThis()
		{
			Destroy(gameObject);
		}
	}
}
