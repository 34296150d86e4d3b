/*
 * A cutscene that teleports the player to m_PlayerPosition and plays its music on start. The two
 * phrase methods each show a line on the bubble old1 for 2; OnEnd_EndScene does nothing.
 */
using UnityEngine;

namespace Tutorial
{
	public class Scene10 : AbstractCutscene
	{
		[SerializeField]
		private Transform					m_PlayerPosition;

		[SerializeField]
		private AudioClip					m_AudioClip;

		protected override void OnStart()
		{
			PlayerHelper.TeleportForCutscene(m_PlayerPosition, true, 20f);

			MusicController.Play(m_AudioClip, true, true);
		}

		public void OnEnd_EndScene()
		{
		}

		public void OnEnd_Old1Phrase()
		{
			ShowDialog(StaticData.RUL ? "Спасибо что помог!" : "Thanks for the help!", 2, "old1");
		}

		public void OnEnd_Old2Phrase()
		{
			ShowDialog(StaticData.RUL ? "Вот твоя награда!" : "Here it your reward!", 2, "old1");
		}
	}
}
