/*
 * The opening cutscene. OnStart teleports the player to PlayerPosition, sets a white screen widget
 * with speed 0.1 and hides the player object. Dialog0 keeps the player hidden and shows Hands, and
 * EndSettings hides Hands and shows the player again. Each Dialog and SovaDialog method shows one
 * line, chosen by StaticData.RUL, on the bubble named by its argument for 1.5, 2.5 or 3.
 * Init_OnEnd plays the intro sound.
 */
using UnityEngine;

namespace Tutorial
{
	public class Scene1 : AbstractCutscene
	{
		[SerializeField]
		private Transform		PlayerPosition;

		[SerializeField]
		private GameObject		Hands;

		[SerializeField]
		private AudioClip		m_IntroSound;

		protected override void EndSettings()
		{
			// Undoes OnStart and Dialog0: Hands goes off and the player object comes back on.
			Hands.SetActive(false);

			PlayerController.I.PlayerTarget.gameObject.SetActive(true);
		}

		protected override void OnStart()
		{
			PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20f);
			
			m_WidgetColor = Color.white;
			m_SpeedWidget = 0.1f;

			PlayerController.I.PlayerTarget.gameObject.SetActive(false);
		}

		public void Init_OnEnd()
		{
			// Played with both flags false, while the other cutscenes pass true for both.
			MusicController.Play(m_IntroSound, false, false);
		}

		public void Dialog0()
		{
			PlayerController.I.PlayerTarget.gameObject.SetActive(false);

			Hands.SetActive(true);
		}

		public void Dialog01(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Ага…" : "Okay", 1.5f, bubblename);
		}

		public void Dialog1(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "И дальше чего?" : "And what now?", 2.5f, bubblename);
		}

		public void SovaDialog1(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Мой хозяин это предсказывал." : "My master foretold that.", 3, bubblename);
		}

		public void SovaDialog01(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Он знал, что это случится!" : "He knew!", 3, bubblename);
		}

		public void Dialog2(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Интересно! А что дальше-то делать?" : "Interesting! What should I do now?", 3, bubblename);
		}

		public void SovaDialog2(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Иди к нему, чтобы спасти мир!" : "Come to him and save the world!", 3, bubblename);
		}

		public void Dialog3(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "А где его искать?" : "Where can I find him?", 3, bubblename);
		}

		public void SovaDialog3(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Он живет в лесу" : "He lives in the forest", 3, bubblename);
		}

		public void Dialog4(string bubblename)
		{
			ShowDialog(StaticData.RUL ? "Ну ОК" : "OK", 3, bubblename);
		}

		public void OnEndScene1()
		{
		}
	}

}
