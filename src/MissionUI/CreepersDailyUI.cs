/*
 * Creates and drives a creeper mission's HUD: a wave bar and a wave text box. Each is spawned
 * through its UISpawnerForWaypoint in Awake and hidden until used. Callers show messages through
 * SetWaveText and update progress through SetWave and IncrementCounter.
 */
using UnityEngine;
using PrilaVan;

namespace MissionUI
{
	public class CreepersDailyUI : MonoBehaviour
	{
		[SerializeField] UISpawnerForWaypoint m_WaveBarSpawner;
		[SerializeField] UISpawnerForWaypoint m_WaveTextSpawner;

		UIWaveBar m_WaveBar;
		UIUniversalTextBox m_WaveText;

		void Awake()
		{
			m_WaveBarSpawner.Spawn();
			m_WaveBar = m_WaveBarSpawner.Get().GetComponent<UIWaveBar>();
			m_WaveBar.SetActive(false);

			m_WaveTextSpawner.Spawn();
			m_WaveText = m_WaveTextSpawner.Get().GetComponent<UIUniversalTextBox>();
			m_WaveText.SetActive(false);
		}

		public void DestroyThis()
		{
			Destroy(gameObject);
		}

		public void SetWaveText(string message, float fadeTime = -1f, float showTime = -1)
		{
			m_WaveText.Show(message, fadeTime, showTime);
		}

		public void ForceHideWaveText()
		{
			m_WaveText.PrematurelyHide(true, -1f);
		}

		/// <summary>
		/// The only call here that makes the wave bar visible.
		/// </summary>
		public void SetWavesAndActiveBar(int wavesCount, bool boss)
		{
			m_WaveBar.SetWaves(wavesCount, boss);
			m_WaveBar.SetActive(true);
		}

		public void SetWave(int wave, int maxCounter)
		{
			m_WaveBar.SetWave(wave, maxCounter);
		}

		public void IncrementCounter()
		{
			m_WaveBar.IncrementCounter();
		}
	}
}
