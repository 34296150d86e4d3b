/*
 * A cutscene that, on start, plays its music clip, sets the widget colour to fully transparent
 * black and teleports the player to m_PlayerPosition. The two phrase methods each show a
 * three-second dialog line on the bubble named old1.
 */
using UnityEngine;

namespace Tutorial
{
	public class AfterScene10 : AbstractCutscene
	{
		[SerializeField]
		private Transform					m_PlayerPosition;

		[SerializeField]
		private AudioClip					m_AudioClip;

		protected override void OnStart()
		{
			MusicController.Play(m_AudioClip, true, true);

			m_WidgetColor = new Color(0, 0, 0, 0);

			PlayerHelper.TeleportForCutscene(m_PlayerPosition, true, 20f);
		}

		public void OnEnd_EndScene()
		{
		}

		public void OnEnd_Old1Phrase()
		{
			ShowDialog(StaticData.RUL ? "Так тут деньги и делаются,.." : "That's how you make money here...", 3, "old1");
		}

		public void OnEnd_Old2Phrase()
		{
			ShowDialog(StaticData.RUL ? "...помогаешь людям - мочишь зло - получаешь награду" : "...help men, whack evil and get rewarded", 3, "old1");
		}
	}
}
