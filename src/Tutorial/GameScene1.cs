/*
 * Runs the first tutorial mission. Start places and arms the player, hooks the tutorial panel
 * button and shows the first hint panel through NextUI. Each shown hint freezes the game with
 * timeScale 0 until the panel button reports state false. The first such click starts the mission
 * itself; later clicks only record that the second kind of panel was clicked. Kill activations
 * send analytics texts through SendEvent, and OnActivation_MassiveKill also queues the next hint.
 * While the mission runs, Update passes the player's position to the current waypoint's check
 * whenever m_CheckTimer ticks.
 */
using System.Collections;
using UnityEngine;
using PrilaVan;

namespace Tutorial
{
	public class GameScene1 : IMission
	{
		/// <summary>
		/// События
		/// </summary>
		private const int EVENT_TutorialFireGun = 100;
		private const int EVENT_KillFirst = 200;
		private const int EVENT_KillThird = 300;
		private const int EVENT_TutorialMoveAndLook = 400;
		private const int EVENT_BeginMove = 500;
		private const int EVENT_KillAllEnemies = 600;

		/// <summary>
		/// Момент для старта таймера проверки гибели зомби 1
		/// </summary>
		private bool m_IsKillFirst;
		private TutorialPanel tutorPanel;
		[SerializeField]
		private Transform playerPosition;
		//Гениальная по своей простоте система: обучение пройдено, если была нажата хоть одна кнопка каждого вида панелей
		private bool isClickTutor1;
		private bool isClickTutor2;

		//Текущая подсказка
		private int curUI = -1;

		//Через сколько секунд кнопка после активации панельки становится кликабельной
		[SerializeField]
		private float TimeForClickableActive = 2.0f;

		/// <summary>
		/// Update reuses this object: each time the check timer ticks, it passes the result of
		/// dest.Set, called with the player's current position, to the waypoint's Check.
		/// </summary>
		private DestinationData dest = new DestinationData( new Vector3(0,0,0) );

		/// <summary>
		/// Play Music
		/// </summary>
		[SerializeField]
		private AudioClip m_AudioClip;

		/// <summary>
		/// отправка на сервер
		/// </summary>
		/// <param name="_event"></param>
		private void SendEvent(int _event)
		{
			// Only the six event codes have a text; any other code leaves message null, and null
			// is still passed to SetSimpleEvent.
			string message = null;
			switch (_event)
			{
				case EVENT_TutorialFireGun:
					message = "Обучение: стрельба";
					break;
				case EVENT_KillFirst:
					message = "Убит первый противник";
					break;
				case EVENT_KillThird:
					message = "Убит третий противник";
					break;
				case EVENT_TutorialMoveAndLook:
					message = "Обучение: движение";
					break;
				case EVENT_BeginMove:
					message = "Обучение: начал движение";
					break;
				case EVENT_KillAllEnemies:
					message = "Убиты все противники по пути к копам";
					break;
			}
			base.SetSimpleEvent(message);
		}

		public void StartMission()
		{
			MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

			MobileJoystickHelper.Hide();

			// OnMissionCompl later unhooks the panel button and stops the music.
			this.OnCompleteMission += OnMissionCompl;

			MusicController.Stop(false);
			MusicController.Play(m_AudioClip, true, true);

			base.StartMission();
		}

		public bool IsClickOnTutor1()
		{
			return isClickTutor1;
		}

		public bool IsClickOnTutor2()
		{
			return isClickTutor2;
		}

		private void OnClick(int p, bool state)
		{
			// Only calls with state false go on; a call with state true returns at once.
			if (state)
				return;

			//Показ первого - стрелять
			if (curUI > -1)
				isClickTutor1 = true;
			// curUI is 0 while the first hint is up and 1 for the second. So the first click sets
			// only isClickTutor1 and starts the mission, and a click on any later hint sets both
			// flags.
			if (curUI > 0)  
				isClickTutor2 = true;
		
			if (curUI == 0)
				StartMission();

			// Hides the current hint panel; ActiveUI with false also sets timeScale back to 1.
			ActiveUI((TypeTutorPanel)curUI, false);
		}

		private void OnDisable()
		{
			if (tutorPanel != null)
			{
				tutorPanel.Button.Callback -= OnClick;
			}
		}

		private void Start()
		{
			tutorPanel = TutorialPanel.I;
			// Hooked here and unhooked both in OnDisable and in OnMissionCompl; removing a handler
			// that is no longer subscribed has no effect.
			tutorPanel.Button.Callback += OnClick;

			// Инициализация игрока
			InitPlayer();

			// A delay of 0 completes at once: curUI goes from -1 to 0 and panel 0 is shown.
			NextUI(0);
		}

		private void Update()
		{
			if (IsMissionEnd)
				return;

			//Текущий вэйпоинт не активен, происходит действие с ним
			if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint curTarget = GetCurrentTarget();
				if (curTarget != null)
				{
					curTarget.Check(dest.Set(MonoSingleton<PlayerController>.I.PlayerTarget.TF.position));
				}
			}
		}

		private IEnumerator WaitUI(float time)
		{
			// A zero or negative delay advances the hint without waiting even a frame.
			if (time <= 0)
			{
				CompleteNextUI();
				yield break;
			}

			yield return new WaitForSeconds(time);
			CompleteNextUI();
		}

		/// <summary>
		/// Зомби 1 убит
		/// </summary>
		public void OnActivation_KillFirst()
		{
			// Guard so the first-kill event is sent only once, even if the activation fires again.
			if (m_IsKillFirst)
				return;

			m_IsKillFirst = true;
			SendEvent(EVENT_KillFirst);
		}

		//Подсказка 2 спустя 0.5 сек
		public void OnActivation_MassiveKill()
		{
			SendEvent(EVENT_KillThird);
			// After half a second curUI advances and the next hint panel appears.
			NextUI(0.5f);
		}

		public void OnActivation_MassiveKill2()
		{
			SendEvent(EVENT_KillAllEnemies);
		}

		private void NextUI(float time)
		{
			StartCoroutine(WaitUI(time));
		}

		private void CompleteNextUI()
		{
			// Advances to the next hint index, for example from 0 to 1 for the second hint.
			++curUI;
			ActiveUI((TypeTutorPanel)curUI, true);
		}

		/// <summary>
		/// Показывает подсказку дл игрока после зомби 2
		/// <para>Ждет клика для продолжения</para>
		/// </summary>
		private void ActiveUI(TypeTutorPanel type, bool state)
		{
			// TimeForClickableActive is handed to CutsceneControl along with the panel type and
			// the show or hide state.
			MonoSingleton<CutsceneControl>.I.PrepareTutorPanel(type, state, TimeForClickableActive);

			if (state == true)
			{
				switch (type)
				{
					case TypeTutorPanel.Attack:
						SendEvent(EVENT_TutorialFireGun);
						break;

					case TypeTutorPanel.Move:
						SendEvent(EVENT_TutorialMoveAndLook);
						break;
				}
			}

			// Showing a hint freezes the game and hiding one resumes it at normal speed, so while
			// a hint is open the game stays paused.
			Time.timeScale = state ? 0 : 1;

			// The joystick hidden in StartMission comes back for the Move panel, both when it is
			// shown and when it is hidden.
			if (type == TypeTutorPanel.Move)
				MobileJoystickHelper.Show();
		}

		/// <summary>
		/// Инициализация игрока
		/// </summary>
		private void InitPlayer()
		{
			MonoSingleton<PlayerController>.I.PlayerTarget.TF.position = playerPosition.position;
			MonoSingleton<PlayerController>.I.PlayerTarget.TF.rotation = playerPosition.rotation;

			// Оружие
			MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponCages(WeaponsKinds.G_17, 5);
			MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.G_17);
		}

		private void OnMissionCompl(bool yes)
		{
			tutorPanel.Button.Callback -= OnClick;

			MusicController.Stop(true);
		}
	}
}
