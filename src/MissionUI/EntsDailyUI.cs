/*
 * Builds the HUD for an ents mission: wave bar, wave text, boss health bar, a red full-screen tint
 * and an area warning, each created through its spawner in Awake. The wave bar, wave text and boss
 * bar start hidden and are toggled by their setters. The tint is shown by changing RedScreenColor,
 * and the warning by ShowAttention and HideAttention.
 */
using UnityEngine;
using PrilaVan;

namespace MissionUI
{
	public class EntsDailyUI : MonoBehaviour
	{
		[SerializeField] UISpawnerForWaypoint m_WaveBarSpawner;
		[SerializeField] UISpawnerForWaypoint m_WaveTextSpawner;
		[SerializeField] UISpawnerForWaypoint m_BossHPSpawner;
		[SerializeField] UISpawnerForWaypoint m_RedScreenSpawner;
		[SerializeField] UISpawnerForWaypoint m_AttentionTextSpawner;

		UIWaveBar m_WaveBar;
		UIUniversalTextBox m_WaveText;
		UIUniversalTextBox m_AttentionText;
		UIUniversalBigSliderBar m_BossHP;
		UIUniversalImage m_RedScreen;
		string m_AttentionMessage;

		void Awake()
		{
			// The warning text is chosen once here from StaticData.RUL, so a later change of that
			// flag does not alter it.
			m_AttentionMessage = StaticData.RUL ? "ВЕРНИСЬ В ЗОНУ!" : "RETURN IN AREA!";
			m_WaveBarSpawner.Spawn();
			m_WaveBar = m_WaveBarSpawner.Get().GetComponent<UIWaveBar>();
			m_WaveBar.SetActive(false);

			m_WaveTextSpawner.Spawn();
			m_WaveText = m_WaveTextSpawner.Get().GetComponent<UIUniversalTextBox>();
			m_WaveText.SetActive(false);

			m_BossHPSpawner.Spawn();
			// Labelled and filled to 1 before hiding, so the bar appears full when first shown.
			m_BossHP = m_BossHPSpawner.Get().GetComponent<UIUniversalBigSliderBar>().SetText(StaticData.RUL ? "БОСС" : "BOSS").SetValue(1f);
			m_BossHP.SetActive(false);

			m_RedScreenSpawner.Spawn();
			// The tint ignores raycasts so it never blocks input, and it starts at zero alpha,
			// staying invisible until RedScreenColor is set.
			m_RedScreen = m_RedScreenSpawner.Get().GetComponent<UIUniversalImage>().SetRaycastTarget(false);
			m_RedScreen.Color = new Color(0.375f, 0f, 0f, 0f);

			m_AttentionTextSpawner.Spawn();
			m_AttentionText = m_AttentionTextSpawner.Get().GetComponent<UIUniversalTextBox>().SetOutlineColor(new Color(1f, 0f, 0f, 1f));
		}

		public void DestroyThis()
		{
			Destroy(gameObject);
		}

		public Color RedScreenColor
		{
			get { return m_RedScreen.Color; }
			set { m_RedScreen.Color = value; }
		}

		public void SetWaveText(string message, float fadeTime = -1f, float showTime = -1)
		{
			m_WaveText.Show(message, fadeTime, showTime);
		}

		public void ForceHideWaveText()
		{
			m_WaveText.PrematurelyHide(true, -1f);
		}

		public void SetWaves(int wavesCount, bool boss)
		{
			m_WaveBar.SetWaves(wavesCount, boss);
		}

		public void SetWave(int wave, int maxCounter)
		{
			// The only setter here that tolerates a missing wave bar.
			if (m_WaveBar != null)
			{
				m_WaveBar.SetWave(wave, maxCounter);
			}
		}

		public void IncrementCounter()
		{
			m_WaveBar.IncrementCounter();
		}

		public void SetActiveWaveBar(bool state)
		{
			m_WaveBar.SetActive(state);
		}

		public void SetActiveBossHP(bool state)
		{
			m_BossHP.SetActive(state);
		}

		public void SetBossHPValue(float value)
		{
			m_BossHP.SetValue(value);
		}

		public void SetBossHPText(string str)
		{
			m_BossHP.SetText(str);
		}

		public void ShowAttention(float fade, float showTime)
		{
			m_AttentionText.Show(m_AttentionMessage, fade, showTime);
		}

		public void HideAttention(bool force, float fade)
		{
			m_AttentionText.PrematurelyHide(force, fade);
		}
	}
}
