/* Cutscene after 11 Main Scene - aidkit purchase
 */
using UnityEngine;

namespace Tutorial
{
	public class Scene11 : AbstractCutscene
	{
		[SerializeField]
		private Transform					m_PlayerPosition;

		[SerializeField]
		private AudioClip					m_AudioClip;

		protected override void OnStart()
		{
			// Both registered parameters are set to 1 as the cutscene starts, ahead of the
			// teleport and the music.
			GlobalRegisteredEvents.ChangeParameter("PackageButtonsActivity", 1);
			GlobalRegisteredEvents.ChangeParameter("AidShopsActivityKey", 1);

			// A widget colour of fully transparent black, the same value AfterScene10 uses.
			m_WidgetColor = new Color(0, 0, 0, 0);

			PlayerHelper.TeleportForCutscene(m_PlayerPosition, true, 20f);
			
			MusicController.Play(m_AudioClip, true, true);
		}

		public void OnEnd_EndScene()
		{
		}

		public void OnEnd_Old1Phrase()
		{
			ShowDialog(StaticData.RUL ? "Энты неплохо тебя потрепали..." : "Ents roughed you up...", 2, "old1");
		}

		public void OnEnd_Old2Phrase()
		{
			// This line is shown for 2.5, half a unit longer than the first line's 2.
			ShowDialog(StaticData.RUL ? "...Можешь восстановить здоровье в автомате с аптечками" : "...You can get healing in medkit vending machine", 2.5f, "old1");
		}
	}
}
